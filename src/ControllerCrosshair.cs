/*
 * Moves an on-screen crosshair with the keyboard axes or the OUYA left stick, and reports it to
 * listener GameObjects through SendMessage. Start sizes the image to 5% of screen width and
 * centres it. While visible, Update moves it each frame, clamps it to the screen, and sends
 * onCursorAchievedSide when a move hits an edge. It then sends handleButtonPressed with the
 * crosshair centre when O or Space is pressed. FixedUpdate refreshes joystick state, and every
 * entry in controllerHandlers receives each message.
 */
using UnityEngine;

public class ControllerCrosshair : MonoBehaviour
{	
	public Texture		crosshairTexture;
	protected ClickableImage crosshairImage;
	protected float 	crosshairWidthPercent = 0.05f;
	
	protected int 		crosshairWidth;
	protected float 	modif = 0.0001f;	
	
	protected bool		visible = true;
	
	protected int		currDepth;
	
	public GameObject[] controllerHandlers; 
	
	/// <summary>
	/// Together with pressTimeout this ignores presses less than 0.5 s after the previous accepted
	/// one.
	/// </summary>
	protected float 	lastPressTime;
	
	protected float 	pressTimeout = 0.5f;
	
	protected void OnGUI()
	{		
		GUI.depth = 0;
		if(crosshairImage != null && visible){
			crosshairImage.render();
		}
		
		modif *= Screen.width;
		
		
		
	}
	
	/// <summary>
	/// Replaces any inspector-assigned listeners with this single one.
	/// </summary>
	public void setListener(GameObject listener){
		controllerHandlers = new GameObject[1];
		
		controllerHandlers[0] = listener;
		
		
		
	}
	
	void Awake ()
	{
		
	}
	
	void OnDestroy ()
	{
				
	}
	
	
	void Start ()
	{
		
		crosshairWidth = (int)(crosshairWidthPercent * Screen.width);
		
		// Scales the texture to crosshairWidth, e.g. 1280 px width gives 64 px, so a 128 px
		// texture gets scale 0.5.
		float scale = crosshairWidth/((float)crosshairTexture.width);
		
		crosshairImage = new ClickableImage(crosshairTexture,scale,(Screen.width - crosshairWidth) / 2,(Screen.height - crosshairWidth) / 2,null,true);
		
	}
	
	
	//handling buttons
	
	protected void handleButtons(){
		
		if(OuyaExampleCommon.GetButton( OuyaSDK.KeyEnum.BUTTON_O,OuyaExampleCommon.Player ) 
		   || Input.GetKey(KeyCode.Space)){
			
			// Time.time stops advancing while timeScale is 0, so the deltaTime check lets presses
			// through when paused, without the timeout.
			if(Time.time - lastPressTime > pressTimeout || Time.deltaTime == 0){

				lastPressTime = Time.time;
				Debug.Log("PAssing pressing!");

				//propagating info to listeners
				foreach(GameObject listener in controllerHandlers){

					int[] args = new int[3];
					// Payload is the crosshair centre x, centre y and the O button code, the same
					// for every listener.
					args[0] = (int)((float)crosshairImage.getPosX() + (crosshairImage.getWidth() / 2f));
					args[1] = (int)((float)crosshairImage.getPosY() + (crosshairImage.getHeight() / 2f));
					
					args[2] = (int)OuyaSDK.KeyEnum.BUTTON_O;
					
					listener.SendMessage("handleButtonPressed",args);
					
					
					
				}
			}
		}
	}
	
	//	mutator
	public void setVisible(bool isVisible){
		visible = isVisible;
	}
	
	void Update ()
	{
		
		if(visible){
			
			float horiz = Input.GetAxis("Horizontal");
			if(horiz == 0){
				// The stick is read only when the keyboard axis is zero.
				horiz = OuyaExampleCommon.GetAxis(OuyaSDK.KeyEnum.AXIS_LS_X,OuyaExampleCommon.Player);
				//when timescale is 0 button pressing results in 0
			}
			
			// Fallback to the raw axis while Time.timeScale is 0
			if(horiz == 0 && Time.timeScale == 0){
				horiz = Input.GetAxisRaw("Horizontal");
				horiz *= 0.5f;
			}
			
			// Dead zone of 0.01; otherwise full deflection moves the image 30 px per frame.
			if(Mathf.Abs(horiz) < 0.01f){
				horiz = 0;
			}else{
				
				horiz *= 30;
				
				// Clamps so the whole image stays on screen; e.g. on 1280 px width with a 64 px
				// image at x 1200, a +30 step becomes +16.
				if(crosshairImage.getPosX() + horiz > (Screen.width - crosshairImage.getWidth())){
					horiz =  (Screen.width - crosshairImage.getWidth()) - crosshairImage.getPosX();
					
					//notify listeners horiz is max
					notifyDirection(CursorAchievedSide.RIGHT);


				}
				if(crosshairImage.getPosX() + horiz < 0){
					horiz = -crosshairImage.getPosX();

					//notify listeners horiz is min

					notifyDirection(CursorAchievedSide.LEFT);

				}
			}
			
			float vert = Input.GetAxis("Vertical");
			
			if(vert == 0){
				
				vert = -OuyaExampleCommon.GetAxis(OuyaSDK.KeyEnum.AXIS_LS_Y,OuyaExampleCommon.Player);
				
			}
			
			// Fallback to the raw axis while Time.timeScale is 0
			if( vert == 0 && Time.timeScale == 0){
				vert = Input.GetAxisRaw("Vertical");
				vert *= 0.5f;
			}
			
			if(Mathf.Abs(vert) < 0.01f){
				vert = 0;
			}else{
				
				// GUI y grows downward, so a positive Vertical axis moves the crosshair up; the
				// stick value was negated above, so it ends up moving the other way.
				vert *= (-30);
				
				if(crosshairImage.getPosY() + vert > (Screen.height - crosshairImage.getHeight())){
					vert =  (Screen.height - crosshairImage.getHeight()) - crosshairImage.getPosY();
					
					//notify listeners vert is max
					
					notifyDirection(CursorAchievedSide.DOWN);

				}
				if(crosshairImage.getPosY() + vert < 0){
					vert = -crosshairImage.getPosY();
					
					//notify listeners vert is min

					notifyDirection(CursorAchievedSide.UP);

				}
				
			}
			
			
			if(horiz != 0 || vert != 0){
				

				
				// Casting to int drops fractional steps, so moves under one pixel have no effect.
				crosshairImage.move((int)horiz,(int)vert);
				
			}
			
			
			// Button presses are only handled while the crosshair is visible.
			handleButtons();
			
		}
	}
	
	
	void FixedUpdate(){
		
		OuyaExampleCommon.UpdateJoysticks();
		
		
	}
	
	
	/// <summary>
	/// Sent on every frame that a move is clamped against an edge, not just once.
	/// </summary>
	protected  void notifyDirection(CursorAchievedSide side){
		
		//and notify
		
		foreach(GameObject listener in controllerHandlers){
			
			listener.SendMessage("onCursorAchievedSide",side);
			
			
		}
	}
	
}
