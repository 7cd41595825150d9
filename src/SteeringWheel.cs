/*
 * Turns touches or mouse presses and the accelerometer into a steering value and a throttle in
 * -1..1, plus shoot and mine flags, for a driving game. Start converts the fractional layout
 * fields into pixel rectangles once. Update asks GameManagerScript which steering method is active
 * and fills steerValNormalized and currentThrottle from the wheel, the arrow buttons or device
 * tilt. Pedal touches give the throttle in every method except TILT. render draws the same
 * rectangles the hit tests use, and the getters expose the results.
 */
using UnityEngine;

public class SteeringWheel : MonoBehaviour {
  protected Vector2 wheelLocation; 
  public Texture steeringWheelTexture; 
  public Texture pedalFrontTxt; 
  public Texture pedalBackTxt; 
  public Texture handBreakTxt; 
  public Texture minesTxt; 
  public Texture leftTxt; 
  public Texture rightTxt; 
  protected float widthPercentage = 0.3f;
  protected float widthPedalFrontPerc = 0.15f;
  protected float widthPedalBackPerc = 0.15f;
  protected float widthHandBreakPerc = 0.1f;
  protected float pedalsLocX = 0.7f;
  protected float pedalsLocY = 0.77f;
  protected float wheelCenterY = 0.85f; 
  protected float wheelCenterX = 0.2f; 
  private float defMargin = 0.02f;
  protected float steerLocX = 0.2f; 
  protected float steerLocY = 0.76f; 
  protected float arrowsMargin = 0.05f; 
  protected float handBreakLocX = 0.5f;
  protected float handBreakLocY = 0.8f;
  protected float pedalsMargin = 0.15f;
  protected float wheelSize; 
  protected float wheelAngle; 
  protected float pedalFScale;
  protected float pedalBScale;
  protected Vector2 pedalFSize;
  protected Vector2 pedalBSize;
  protected Vector2 handBreakSize;
  protected Vector2 pedalFLoc; 
  protected Vector2 pedalBLoc;
  protected Vector2 handBreakLoc;
  protected Vector2 minesNormalLoc;
  protected Vector2 arrowLeftLoc; 
  protected Vector2 arrowRightLoc;
  protected Vector2 arrowSize;
  protected float currentThrottle;
  protected float currentAngle;
  protected float accelFactor = 6f;
  protected float accelTime = 20f;
  protected GameManagerScript gameManager;
  protected bool handBreakPressed;
  protected bool hasHandbreak;
 
 private Rect leftArrowRect; 
 private Rect rightArrowRect;
 private Rect forwardPedalRect;
 private Rect backwardPedalRect;
 private Rect steeringWheelRect;
 
 /// <summary>
 /// Set through setGunSupported and setMineSupported; these flags decide which buttons are drawn
 /// and hit-tested.
 /// </summary>
 private bool showShotButton; 
 private bool showMineButton; 
 private bool shooting; 
 private bool settingMine;
 private Rect shootingRect; 
 private Rect minesRect; 
 
 private Vector2 shootTiltLoc; 
 private Vector2 minesTiltLoc; 
 private Rect shootingTiltRect; 
 private Rect minesTiltRect;
 
 void Start () {
  wheelSize = widthPercentage * Screen.width;
  wheelLocation.x = wheelCenterX * Screen.width;
  wheelLocation.y = wheelCenterY * Screen.height;
  
	// setup pedals
  float pedalFrontWidth = widthPedalFrontPerc * Screen.width;
  // Keeps the texture's aspect ratio: on a 1000 px wide screen, a 200x300 pedal texture gets a
  // scale of 0.75 and a size of 150x225.
  pedalFScale = pedalFrontWidth / pedalFrontTxt.width;
  float pedalBackWidth = widthPedalBackPerc * Screen.width;
  pedalBScale = pedalBackWidth/pedalBackTxt.width;
  
  pedalFSize.x = pedalFScale * pedalFrontTxt.width;
  pedalFSize.y = pedalFScale * pedalFrontTxt.height;
  pedalBSize.x = pedalBScale * pedalBackTxt.width;
  pedalBSize.y = pedalBScale * pedalBackTxt.height;
  
  this.pedalBLoc.x = pedalsLocX * Screen.width;
  this.pedalBLoc.y = pedalsLocY * Screen.height;
  
  this.pedalFLoc.x = pedalBLoc.x + pedalsMargin * Screen.width;
  // The front pedal sits pedalsMargin of screen width to the right of the back pedal, with their
  // bottom edges aligned.
  this.pedalFLoc.y = pedalBLoc.y + pedalBSize.y - pedalFSize.y;
  
  // hand break button
  float handBreakWidth = widthHandBreakPerc * Screen.width;
  float handBreakScale = handBreakWidth / handBreakTxt.width;
  this.handBreakSize.x = handBreakScale * handBreakTxt.width;
  this.handBreakSize.y = handBreakScale * handBreakTxt.height;
  
  
  // setup arrows
  this.arrowsMargin *= Screen.width;
  this.steerLocX *= Screen.width;
  this.steerLocY *= Screen.height;
  
  // The arrow buttons reuse the back pedal's size with width and height swapped.
  this.arrowSize.x = pedalBSize.y;
  this.arrowSize.y = pedalBSize.x;
  this.arrowLeftLoc.x = arrowsMargin;
  this.arrowLeftLoc.y = steerLocY;
  this.arrowRightLoc.x = arrowLeftLoc.x + arrowsMargin + arrowSize.x;
  this.arrowRightLoc.y = steerLocY;
  
  // Needs a GameObject named "GameManager" carrying GameManagerScript; GameObject.Find returns
  // null otherwise, and the GetComponent call then throws.
  gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
  
 	leftArrowRect	= new Rect(arrowLeftLoc.x, arrowLeftLoc.y, arrowSize.x, arrowSize.y);
 	rightArrowRect = new Rect(arrowRightLoc.x, arrowRightLoc.y, arrowSize.x, arrowSize.y);
 	forwardPedalRect = new Rect(pedalFLoc.x, pedalFLoc.y, pedalFSize.x, pedalFSize.y);
 	backwardPedalRect = new Rect(pedalBLoc.x, pedalBLoc.y, pedalBSize.x, pedalBSize.y);
  
  // setup the hand break
  this.defMargin *= Screen.height;
  this.handBreakLoc.x = pedalFLoc.x;
  // The shoot button is stacked just above the front pedal and the mine button above that, one
  // defMargin apart, both at the pedal's x.
  this.handBreakLoc.y = pedalFLoc.y - handBreakSize.y - defMargin;
  
  this.minesNormalLoc.x = pedalFLoc.x;
  this.minesNormalLoc.y = handBreakLoc.y - handBreakSize.y - defMargin;
  
  shootingRect = new Rect(handBreakLoc.x, handBreakLoc.y, handBreakSize.x, handBreakSize.y);
  minesRect = new Rect(minesNormalLoc.x, minesNormalLoc.y, handBreakSize.x, handBreakSize.y);
  
  
  // In TILT the buttons move to the bottom-right corner, 15 px from the edges, with the mine
  // button above the shoot button.
  shootTiltLoc = new Vector2(Screen.width - handBreakSize.x - 15, Screen.height -handBreakSize.y - 15);
  minesTiltLoc = new Vector2(Screen.width - handBreakSize.x - 15, Screen.height - 2f  * handBreakSize.y - defMargin - 15);
  shootingTiltRect =new Rect(shootTiltLoc.x, shootTiltLoc.y, handBreakSize.x, handBreakSize.y);
  minesTiltRect = new Rect(minesTiltLoc.x, minesTiltLoc.y, handBreakSize.x, handBreakSize.y);
 
  steeringWheelRect = new Rect(wheelLocation.x - wheelSize/2, wheelLocation.y - wheelSize/2, wheelSize, wheelSize);
  
  // Must run after gameManager is found, because it reads the sensitivities from it.
  updateSensitivity();
 }
 
 protected virtual void handleSteeringWheel (){
 	this.currentAngle = getCurrentInputAngle();
 } 
 
 
 /// <summary>
 /// With g-sensor sensitivity s, accelFactor becomes 5s and accelTime 20s. The control sensitivity
 /// sets both the arrow easing rate and the wheel's full-lock angle. Public, so it can be called
 /// again after a settings change.
 /// </summary>
 public void updateSensitivity(){
 	float gSensorSensitivity = this.gameManager.getSensitivity(SteeringMethod.GSENSOR);
 	this.accelFactor = 5 * gSensorSensitivity;
 	this.accelTime = gSensorSensitivity * 20;
 	this.currentSensitivityValue = gameManager.getCurrentControlSensitivity();
 }
 
 float currentSensitivityValue;
 float currentArrowsSteer; 
 
 float pitchDelta; 
 protected float steerValNormalized; 
 protected float posy; 
 protected Vector2 posInverted;
  void Update () {
    if(gameManager.getSteeringMethod() == SteeringMethod.STEERING_WHEEL){
      handleSteeringWheel();
      // getAngleFromPositions returns values in (-270, 90]. Adding 360 below -180 brings them into
      // -180..180, so a pointer just below and right of centre reads about 91 degrees rather than
      // -269.
      if(currentAngle < -180){
        currentAngle = 360 + currentAngle;
      }
      // Full lock is 90 degrees at sensitivity 0 and 45 at sensitivity 1; 30 degrees at
      // sensitivity 0.5 gives 30 / 67.5 ≈ 0.44. With no touch on the wheel the angle is 0, so
      // steering returns to centre.
      steerValNormalized = currentAngle / (90 - 45 * currentSensitivityValue);
      if(steerValNormalized>1){
         steerValNormalized = 1;
      } else if(steerValNormalized< -1){
       steerValNormalized = -1;
      }
    } else if (gameManager.getSteeringMethod() == SteeringMethod.GSENSOR){
       handleAccelerometerSteeringValue(false); 
    } else if (gameManager.getSteeringMethod() == SteeringMethod.ARROWS){
      steerValNormalized = handleArrowsPressed(); 
    } else if (gameManager.getSteeringMethod() == SteeringMethod.TILT){
       handleAccelerometerSteeringValue(true);
       checkShootingInTilt();
    }
    // In TILT the throttle comes from pitch in handleAccelerometerSteeringValue, so the pedals are
    // not read, and the shoot and mine flags come from checkShootingInTilt instead.
    if(gameManager.getSteeringMethod() != SteeringMethod.TILT){
    	this.currentThrottle = this.getThrottleVal(out handBreakPressed);
    }
  }
  
  protected float ang;
  private float startRotation = -100; 
  
  /// <summary>
  /// Stores the current z acceleration as the neutral pitch. Until this is called, startRotation
  /// holds the -100 marker, and the first TILT frame records the neutral pitch instead.
  /// </summary>
  public void recordStartingDevicePosition(){
  	startRotation = Input.acceleration.z;
  }
  
  protected void handleAccelerometerSteeringValue(bool tilt){
    Vector3 accelerationValue = Input.acceleration;
    if(tilt){
      if(startRotation == -100){
        startRotation = accelerationValue.z;
      }
      // Tilting so that z drops below the recorded value gives a positive delta, and so forward
      // throttle.
      pitchDelta = startRotation - accelerationValue.z;
      
      // Lerp clamps t to 1, so with accelTime 20 it jumps straight to pitchDelta*accelFactor; only the
      // clamp below limits it.
      this.currentThrottle = Mathf.Lerp(this.currentThrottle, pitchDelta  * accelFactor, accelTime);
      if(this.currentThrottle > 1){
        this.currentThrottle = 1;
      }
      if(this.currentThrottle < -1){
        this.currentThrottle = -1;
      }
    } 
    // When accelTime is 1 or more, the value becomes accel.x times accelFactor at once: with
    // accelFactor 5, a sideways reading of 0.1 steers 0.5, and 0.2 or more reaches full lock.
    steerValNormalized = Mathf.Lerp(this.steerValNormalized, accelerationValue.x * accelFactor, accelTime);
    if(steerValNormalized > 1){
       steerValNormalized = 1;
    }
    if(steerValNormalized < -1){
       steerValNormalized = -1;
    }
  }
   /// <summary>
   /// The first active touch on either arrow decides. Each frame moves the value toward -1 or 1 by
   /// the sensitivity fraction; 0.25 gives 0.25, 0.44, 0.58 from rest. Releasing, or pressing
   /// elsewhere, drops it straight to 0.
   /// </summary>
   protected float handleArrowsPressed(){
    if(gameManager.hasMultitouch()){
      for(int i = 0; i < Input.touchCount; i++){
        if(Input.GetTouch(i).phase != TouchPhase.Ended && Input.GetTouch(i).phase != TouchPhase.Canceled){
          this.posInverted = Input.GetTouch(i).position;
          // Input positions have their origin at the bottom left and GUI rectangles at the top
          // left, so y is flipped before hit-testing.
          posInverted.y = Screen.height - posInverted.y;
          if(isPlacePressed(posInverted, arrowLeftLoc, arrowSize)){
            this.currentArrowsSteer = Mathf.Lerp(this.currentArrowsSteer, -1, currentSensitivityValue);
            return this.currentArrowsSteer;
          } else if(isPlacePressed(posInverted, arrowRightLoc, arrowSize)){
            this.currentArrowsSteer = Mathf.Lerp(this.currentArrowsSteer, 1, this.currentSensitivityValue);
            return this.currentArrowsSteer;
          }
        }
      }
    } else {
      if(Input.GetMouseButton(0)){
        this.posInverted = Input.mousePosition;
        posInverted.y = Screen.height - posInverted.y;
        if(isPlacePressed(posInverted, arrowLeftLoc, arrowSize)){
          this.currentArrowsSteer = Mathf.Lerp(this.currentArrowsSteer, -1, currentSensitivityValue);
          return this.currentArrowsSteer;
        } else if(isPlacePressed(posInverted, arrowRightLoc, arrowSize)){
          this.currentArrowsSteer = Mathf.Lerp(this.currentArrowsSteer, 1, this.currentSensitivityValue);
          return this.currentArrowsSteer;
        }
      }
    }
    this.currentArrowsSteer = 0;
    return 0;
   }
  
   /// <summary>
   /// In the multitouch path the flags are cleared and rebuilt each frame, so they stay true only
   /// while a finger is on a button. With the gun shown, the mine has its own corner button;
   /// without the gun, the mine takes the shoot button's place, matching render.
   /// </summary>
   protected void checkShootingInTilt(){
    if(gameManager.hasMultitouch()){
    	this.shooting = false;
		this.settingMine = false;
      for(int i = 0; i < Input.touchCount; i++){
        if(Input.GetTouch(i).phase != TouchPhase.Ended){
          this.posInverted = Input.GetTouch(i).position;
          posInverted.y = Screen.height - posInverted.y;
          if(showShotButton){
	           if(isPlacePressed(posInverted, shootTiltLoc, handBreakSize)){
	               shooting = true; 
	           } 
	           if(showMineButton){
	             if(isPlacePressed(posInverted, minesTiltLoc, handBreakSize)){
		               placeMine();
		           }
	           }
          } else if(showMineButton && isPlacePressed(posInverted, shootTiltLoc, handBreakSize)){
          		placeMine();
          }
        }
      }
    } else {
      if(Input.GetMouseButton(0)){
        // As with touches, the flags hold only while the mouse is on a button.
        this.shooting = false;
        this.settingMine = false;
        this.posInverted = Input.mousePosition;
        posInverted.y = Screen.height - posInverted.y;
           if(showShotButton){
	           if(isPlacePressed(posInverted, shootTiltLoc, handBreakSize)){
	               shooting = true; 
	           } 
	           if(showMineButton){
	             if(isPlacePressed(posInverted, minesTiltLoc, handBreakSize)){
		               placeMine();
		           }
	           }
          } else if(showMineButton && isPlacePressed(posInverted, shootTiltLoc, handBreakSize)){
          		placeMine();
          }
      } else {
      	shooting = false;
		settingMine = false;
      }
    }
   }
  private void placeMine(){
  	this.settingMine = true;
  }
  //-1 => back; 1 => forward; 0 => none
  protected float getThrottleVal(out bool handBreak){
  	float res = 0;
  	this.shooting = false;
	this.settingMine = false;
    handBreak = false;
    if(gameManager.hasMultitouch()){
      for(int i = 0; i < Input.touchCount; i++){
        if(Input.GetTouch(i).phase != TouchPhase.Ended){
          this.posInverted = Input.GetTouch(i).position;
          posInverted.y = Screen.height - posInverted.y;
          // The back pedal wins: with a finger on each pedal the result is -1 whichever touch is
          // listed first, because a front touch never overwrites -1.
          if(isOnTheBackPedal(posInverted)){
            res = -1;
          } else if(isOnTheFrontPedal(posInverted)){
            if(res != -1){
              res = 1;
            }
          } else if(showShotButton){
	           if(isPlacePressed(posInverted, handBreakLoc, handBreakSize)){
	               shooting = true; 
	           } 
	           if(showMineButton){
	             if(isPlacePressed(posInverted, minesNormalLoc, handBreakSize)){
		               placeMine();
		           }
	           }
          } else if(showMineButton && isPlacePressed(posInverted, handBreakLoc, handBreakSize)){
          		placeMine();
          }
        }
      }
      return res;
    } else {
      if(Input.GetMouseButton(0)){
        this.posInverted = Input.mousePosition;
        posInverted.y = Screen.height - posInverted.y;
        // With a mouse, a click on a pedal returns at once, so the button checks below are skipped
        // and the flags stay cleared.
        if(isOnTheBackPedal(posInverted)){
           return -1;
        }
        if(isOnTheFrontPedal(posInverted)){
           return 1;
        }
           if(showShotButton){
	           if(isPlacePressed(posInverted, handBreakLoc, handBreakSize)){
	               shooting = true; 
	           } 
	           if(showMineButton){
	             if(isPlacePressed(posInverted, minesNormalLoc, handBreakSize)){
		               placeMine();
		           }
	           }
          } else if(showMineButton && isPlacePressed(posInverted, handBreakLoc, handBreakSize)){
          		placeMine();
          }
      }
      return 0;
    }
  }
  protected bool isOnTheFrontPedal(Vector2 pos){
      if(pos.x >= pedalFLoc.x && pos.x <= pedalFLoc.x + pedalFSize.x){
        if(pos.y >= pedalFLoc.y && pos.y <= pedalFLoc.y + pedalFSize.y){
          return true;
        }
      }
      return false;
  }
  
  protected bool isOnTheBackPedal(Vector2 pos){
      if(pos.x >= pedalBLoc.x && pos.x <= pedalBLoc.x + pedalBSize.x){
        if(pos.y >= pedalBLoc.y && pos.y <= pedalBLoc.y + pedalBSize.y){
          return true;
        }
      }
      return false;
  }
  
  /// <summary>
  /// Tests the raw Input position, whose origin is the bottom left, so this accepts the lower-left
  /// quarter of the screen; callers flip y only afterwards.
  /// </summary>
  protected bool isOnTheSteeringWheel(Vector2 pos){
  	if(pos.x <= Screen.width/2f && pos.y <= Screen.height/2f){
  		return true;
  	}
  	return false;
  }
  
  protected float getCurrentInputAngle(){
    if(gameManager.hasMultitouch()){
      for(int i = 0; i < Input.touchCount; i++){
        if(Input.GetTouch(i).phase != TouchPhase.Ended){
          this.posInverted = Input.GetTouch(i).position;
          if(isOnTheSteeringWheel(posInverted)){
            posInverted.y = Screen.height - posInverted.y;
            return getAngleFromPositions(wheelLocation, posInverted);
          }
        }
      }
    } else {
      if(Input.GetMouseButton(0)){
        this.posInverted = Input.mousePosition;
        if(isOnTheSteeringWheel(posInverted)){
          posInverted.y = Screen.height - posInverted.y;
          return getAngleFromPositions(wheelLocation, posInverted);
        }
      }
    }
    return 0;
  }
  
  /// <summary>
  /// Angle of the pointer about the wheel centre in GUI coordinates, shifted so that straight up is
  /// 0, right is 90, left is -90 and straight down is -180.
  /// </summary>
  protected float getAngleFromPositions(Vector2 centerPos, Vector2 pointerPos){
    ang = Mathf.Atan2(-pointerPos.y + centerPos.y, -pointerPos.x + centerPos.x) * Mathf.Rad2Deg;
    ang -= 90;
    Debug.Log("ANGLE: "  + ang);
    return ang;
  } 
  
  private void drawSteeringArrows () {
    if(leftTxt != null && rightTxt != null){
      GUI.DrawTexture(leftArrowRect, leftTxt, ScaleMode.ScaleToFit);
      GUI.DrawTexture(rightArrowRect, rightTxt, ScaleMode.ScaleToFit);
    }
  }
  
  public void render(){
     if(gameManager.getSteeringMethod() != SteeringMethod.TILT){
     	GUI.DrawTexture(forwardPedalRect, pedalFrontTxt, ScaleMode.ScaleToFit);
     	GUI.DrawTexture(backwardPedalRect, pedalBackTxt, ScaleMode.ScaleToFit);
     }
     if(gameManager.getSteeringMethod() == SteeringMethod.ARROWS){
     	drawSteeringArrows();
     } else if(gameManager.getSteeringMethod() == SteeringMethod.STEERING_WHEEL){
     	drawRotatedSteeringWheel(wheelLocation, currentAngle, steeringWheelTexture);
     }
     // Outside TILT the buttons sit above the front pedal, where getThrottleVal hit-tests them.
     if(showShotButton){
     	if(gameManager.getSteeringMethod() != SteeringMethod.TILT){
     		 GUI.DrawTexture(shootingRect, handBreakTxt, ScaleMode.ScaleToFit);
     	} else {
     		 GUI.DrawTexture(shootingTiltRect, handBreakTxt, ScaleMode.ScaleToFit);
     	}
     }
     // Without the gun, the mine texture is drawn in the shoot button's rectangle, which is where
     // the hit tests look for it.
     if(showMineButton){
     	if(showShotButton){
  	       if(gameManager.getSteeringMethod() != SteeringMethod.TILT){
		 	  GUI.DrawTexture(minesRect, minesTxt, ScaleMode.ScaleToFit);
		   	} else {
		 	  GUI.DrawTexture(minesTiltRect, minesTxt, ScaleMode.ScaleToFit);
		    }
	    } else {
	       if(gameManager.getSteeringMethod() != SteeringMethod.TILT){
		 	  GUI.DrawTexture(shootingRect, minesTxt, ScaleMode.ScaleToFit);
		   	} else {
		 	  GUI.DrawTexture(shootingTiltRect, minesTxt, ScaleMode.ScaleToFit);
		    }
	    }	
      }
  }
  
  public float getPedalsThrottle(){
   return this.currentThrottle;
  }
  
  /// <summary>
  /// Inclusive bounds in GUI coordinates; callers pass positions whose y is already flipped.
  /// </summary>
  protected bool isPlacePressed(Vector2 pos, Vector2 placeStart, Vector2 placeSize){
    if(pos.x >= placeStart.x && pos.x <= placeStart.x + placeSize.x){
      if(pos.y >= placeStart.y && pos.y <= placeStart.y + placeSize.y){
        return true;
      }
    }
    return false;
  }
  
  /// <summary>
  /// RotateAroundPivot changes GUI.matrix, so rotating back by the same angle keeps later GUI draws
  /// upright.
  /// </summary>
  protected void drawRotatedSteeringWheel(Vector2 centerPoint, float angle, Texture texture){
  	GUIUtility.RotateAroundPivot(angle, centerPoint);
  	   GUI.DrawTexture(steeringWheelRect, texture);
  	GUIUtility.RotateAroundPivot(-angle, centerPoint);
  }
  
  /// <summary>
  /// Returns the normalized steering value in -1..1, not the wheel's angle in degrees.
  /// </summary>
  public float getWheelAngle(){
    return steerValNormalized;
  }
  
  public bool isHandbreakPressed(){
  	return handBreakPressed;
  }
  
  public void setGunSupported(bool supported){
  		this.showShotButton = supported;
  }
  
  public void setMineSupported(bool supported){
  		this.showMineButton = supported;
  }
  
  public bool isShooting(){
  	return shooting;
  }
  
  public bool isSettingMine(){
  	return settingMine;
  }
}
