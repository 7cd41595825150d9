/*
 * Runs the intro screen by placing a caption box along the bottom of the screen, fading a fixed
 * list of captions in and out one at a time by seconds since level load, and showing a 3-2-1-GO
 * counter. After startTimeout it starts the camera path, and a click or a listed controller button
 * loads level 1. Update advances and fades captions through checkTexts, while OnGUI draws the
 * counter and then the current caption. Start must build boxRect and the skins before captions are
 * created, because each caption copies them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroGUIScript : MonoBehaviour {
	/// <summary>
	/// Both start as fractions: defMargin of screen width and boxHeight of screen height. Start
	/// turns them into pixels.
	/// </summary>
	private float defMargin = 0.01f;
	private float boxHeight = 0.22f;
	
	private float boxTop;
	private float boxWidth;
	
	/// <summary>
	/// Seconds since level load after which Update starts the camera path, a single time.
	/// </summary>
	private float startTimeout = 3f;
	
	public MultiResSkin skin;
	
	private GUISkin currentSkin;

	private Rect boxRect;
	
	private ShowTextEvent currentShowEvent;
	
	private ArrayList texts;
	
	/// <summary>
	/// Index of the last caption started. -1 means none yet, so checkTexts first looks at entry 0.
	/// </summary>
	private int currentTextIndex = -1;
	
	private bool loading = false;
	
	private bool cameraStarted = false;
	
	private bool showPreRaceTimeCounter = false;
	
	private string preRaceTimeCounterLabel = "3";
	
	/// <summary>
	/// One caption with a show/hide time window and an alpha that fades through the four states.
	/// update must run every frame for the fades to progress.
	/// </summary>
	public class ShowTextEvent {
		protected enum ShowState {
			SHOWING,
			SHOWN,
			HIDDING,
			HIDDEN
		};
		
		public float showTime;
		public float hideTime;
		
		/// <summary>
		/// Alpha change per second, so a full fade at 3 takes about a third of a second.
		/// </summary>
		private float showSpeed = 3f;
		float currentAlpha;
		
		string text;
		
		Rect destRect;
		
		Rect normalRect;
		Rect shadowRect;
		
		GUISkin textSkin;
	
		ShowState currentState; 
		
		/// <summary>
		/// showAt and hideAt are seconds since level load. The rect is copied, so later changes to
		/// boxRect are not seen.
		/// </summary>
		public ShowTextEvent(string caption, float showAt, float hideAt, Rect rect, GUISkin skin) {
			showTime = showAt;
			text = caption;
			hideTime = hideAt;
			destRect = rect;
			textSkin = skin;
			currentAlpha = 0f;
			
			float shiftX = 3;
			float shiftY = 3;
			
			currentState = ShowState.HIDDEN;
			
			// shadowRect is offset 3 px right and down and is drawn in black as the shadow.
			// normalRect sits at the box origin and is drawn white on top.
			shadowRect = new Rect(destRect.x + shiftX,
								 destRect.y + shiftY,
								 destRect.width,
								 destRect.height);
								
			normalRect = new Rect(destRect.x,
								 destRect.y,
								 destRect.width,
								 destRect.height);
								
		}
		
		/// <summary>
		/// true jumps straight to fully shown with no fade; false changes nothing.
		/// </summary>
		public void setVisible(bool visible) {
			if (visible) {
				currentAlpha = 1f;
				currentState = ShowState.SHOWN;
			}
		}
		
		public bool isHidden() {
			return currentState == ShowState.HIDDEN;
		}
		
		public void show() {
			currentState = ShowState.SHOWING;
		}
		
		public void hide() {
			currentState = ShowState.HIDDING;
		}
		
		/// <summary>
		/// In SHOWING or HIDDING, alpha moves by deltaTime*showSpeed and is clamped at 1 or 0,
		/// which also sets SHOWN or HIDDEN. For example, at deltaTime 0.02 it moves 0.06 per frame,
		/// about 17 frames per fade.
		/// </summary>
		public void update() {
			if (currentState == ShowState.SHOWING) {
				if (currentAlpha < 1f) {
					currentAlpha += Time.deltaTime * showSpeed;
					if (currentAlpha >= 1f) {
						currentAlpha = 1f;
						currentState = ShowState.SHOWN;
					}
				}
			} else if (currentState == ShowState.HIDDING) {
				if (currentAlpha > 0) {
					currentAlpha -= Time.deltaTime * showSpeed;
					if (currentAlpha <= 0f) {
						currentAlpha = 0f;
						currentState = ShowState.HIDDEN;
					}
				} 
			}
		}
		
		public void render() {
			renderLabelWithShadow(text);
		}
		
		private void renderLabelWithShadow(string textToRender) {
			GUI.skin = textSkin; 
			
			// The shadow is 0.1 more transparent than the text, floored at 0. At currentAlpha 0.05
			// only the white text is drawn.
			float alpha = Mathf.Max(0, currentAlpha - 0.1f); 
			
			GUI.contentColor = new Color(0, 0, 0, alpha);
			GUI.Label(shadowRect, textToRender);
			
			GUI.contentColor = new Color(1, 1, 1, currentAlpha);
			GUI.Label(normalRect, textToRender);
		}
	}
	

	/// <summary>
	/// Each caption shows 0.5 s after the previous one hides, or 3 s for the fifth, giving windows
	/// 3–6, 6.5–8, 8.5–13, 13.5–17, 20–25 and 25.5–120 s. It reads boxRect and currentSkin, so it
	/// must run after Start sets them.
	/// </summary>
	private void initTexts() {
		texts = new ArrayList();
		
		// Hard-coded texts for intro
		float showTime = 3;
		float hideTime = 6;
		
		texts.Add(new ShowTextEvent("Even if the world were made of paper", showTime, hideTime, boxRect, currentSkin));
		
		showTime = hideTime + 0.5f;
		hideTime = showTime + 1.5f;
		texts.Add(new ShowTextEvent("Or cardboard or whatever...", showTime, hideTime, boxRect, currentSkin));
		
		showTime = hideTime + 0.5f;
		hideTime = showTime + 4.5f;
		texts.Add(new ShowTextEvent("I would buy a car to tune it fine", showTime, hideTime, boxRect, currentSkin));
		
		showTime = hideTime + 0.5f;
		hideTime = showTime + 3.5f;
		texts.Add(new ShowTextEvent("To be the fastest and the most famous one", showTime, hideTime, boxRect, currentSkin));
		
		showTime = hideTime + 3f;
		hideTime = showTime + 5f;
		texts.Add(new ShowTextEvent("Drive, shoot and achieve fame!", showTime, hideTime, boxRect, currentSkin));
		
		showTime = hideTime + 0.5f;
		hideTime = showTime + 94.5f;
		texts.Add(new ShowTextEvent("Hit O to continue", showTime, hideTime, boxRect, currentSkin));
	}
	
	/// <summary>
	/// Coroutine in which each label stays one second. The counter is hidden about 4 s after Start.
	/// </summary>
	protected IEnumerator showStartCounter() {
		showPreRaceTimeCounter = true;
		preRaceTimeCounterLabel = "3";
		yield return new WaitForSeconds(1);
		preRaceTimeCounterLabel = "2";
		yield return new WaitForSeconds(1);
		preRaceTimeCounterLabel = "1";
		yield return new WaitForSeconds(1);
		preRaceTimeCounterLabel = "GO!";
		yield return new WaitForSeconds(1);
		showPreRaceTimeCounter = false;
	}
	
	/// <summary>
	/// Finds the GameManager object by name and calls two setup methods on its GameManagerScript in
	/// order.
	/// </summary>
	private void initInApp() {
		GameObject gameManager = GameObject.Find("GameManager");
		
		// Initializing in-app purchases
		gameManager.GetComponent<GameManagerScript>().initInAppPurchases();

		// Caching intersitial add if needed
		gameManager.GetComponent<GameManagerScript>().cacheInterstitialIfNeeded();	
	}
	
	/// <summary>
	/// Moves to the next caption only once its showTime has passed and it is still hidden. A
	/// caption that replaces the current one stops the old one's updates, which the 0.5 s gaps
	/// leave time to finish fading. For example, at t=6.6 entry 1 becomes current and starts
	/// SHOWING.
	/// </summary>
	private void checkTexts() {
		if (texts != null && currentTextIndex < texts.Count) {
			if (currentTextIndex + 1 < texts.Count) {
				ShowTextEvent textToShow = (ShowTextEvent)texts[currentTextIndex + 1];
				
				if (Time.timeSinceLevelLoad > textToShow.showTime && textToShow.isHidden()) {
					Debug.Log("SHOWING TEXTS");
					++currentTextIndex;
					currentShowEvent = textToShow;
					currentShowEvent.show();
				}
			}
			// Past hideTime this is called each frame until the fade ends; it only keeps the state
			// at HIDDING.
			if (currentShowEvent != null && Time.timeSinceLevelLoad > currentShowEvent.hideTime && !currentShowEvent.isHidden()) {
					currentShowEvent.hide();
			}
		}
		if (currentShowEvent != null) {
			currentShowEvent.update();	
		}
	}
	
	/// <summary>
	/// The box is drawn only while a caption is visible, so it disappears between captions.
	/// </summary>
	private void renderCurrentText() {
		if (currentShowEvent != null && !currentShowEvent.isHidden()) {
			GUI.Box(boxRect, String.Empty);
			currentShowEvent.render();
		}
	}
	
	void Start () {
		Debug.Log("Init gui script started");
	
		// Making absolute values from relative ones
		defMargin *= Screen.width;
		boxHeight *= Screen.height;
		
		// For example, at 1280x720 defMargin is 12.8, boxHeight 158.4, boxTop 720-158.4-12.8=548.8
		// and boxWidth 1254.4.
		boxTop = Screen.height - boxHeight - defMargin;
		boxWidth = Screen.width - 2f*defMargin;
		
		// Selecitng skin
		currentSkin = skin.getGUISkinForScreenWidth(Screen.width);
	
		boxRect = new Rect(defMargin, boxTop, boxWidth, boxHeight);
		
		// Init texts params
		initTexts();
		
		// counterSkin is set before the coroutine starts, so OnGUI has it on the first counter
		// frame.
		counterSkin = multiCounterSkin.getGUISkinForScreenWidth(Screen.width);
		StartCoroutine(showStartCounter());
		showAdvert();
		// Camera path initialized in Update() method.
	}
	
	protected void showAdvert() {
	}
	
	private GUISkin counterSkin;
	
	public MultiResSkin multiCounterSkin;

	
	/// <summary>
	/// The label uses the whole screen as its rect; its placement comes from the counter skin's
	/// label style.
	/// </summary>
	private void renderPreRaceTimeCounter() {
		GUI.skin = counterSkin;
		renderLabelWithShadow(0, 0, Screen.width, Screen.height, preRaceTimeCounterLabel);
	}
	
	/// <summary>
	/// Draws the text twice: black at 0.9 alpha shifted 3 px right and down, then opaque white on
	/// top.
	/// </summary>
	protected void renderLabelWithShadow(float x, float y, float width, float height, string textToRender) {
		float shiftX = 3;
		float shiftY = 3;
		
		GUI.contentColor = new Color(0, 0, 0, 0.9f);
		GUI.Label(new Rect(x + shiftX, y + shiftY, width, height), textToRender);
		
		GUI.contentColor = new Color(1, 1, 1, 1);
		GUI.Label(new Rect(x, y, width, height), textToRender);
	}
	
	void OnGUI() {
		if (showPreRaceTimeCounter) {
			renderPreRaceTimeCounter();
		}
		// Resets the skin after the counter switched it to counterSkin, so GUI.Box in
		// renderCurrentText uses the caption skin.
		GUI.skin = currentSkin; 
		
		renderCurrentText();	
	}
	
	void Update () {
		// Needs a PathScript on the same object. The flag makes the start happen only once.
		if (Time.timeSinceLevelLoad > startTimeout && !cameraStarted) {
			// Starting path moving
			PathScript path = GetComponent<PathScript>();
			path.startCamera();
			cameraStarted = true;
		}
		
		checkTexts();
		
		if (Input.GetMouseButtonDown(0) || 
			OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_O, OuyaExampleCommon.Player) ||
			OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_U, OuyaExampleCommon.Player) ||
			OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_Y, OuyaExampleCommon.Player) ||
			OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_A, OuyaExampleCommon.Player)) {
			
			// Replaces any caption with Loading... at full alpha, so OnGUI can draw it while level
			// 1 loads.
			currentShowEvent = new ShowTextEvent("Loading...", 0, 0, boxRect, currentSkin);
			currentShowEvent.setVisible(true);
			Application.LoadLevel(1);
		}
	}
	
	/// <summary>
	/// Joystick state is refreshed at the physics rate, apart from the per-frame button checks in
	/// Update.
	/// </summary>
	private  void FixedUpdate() {
  	 	OuyaExampleCommon.UpdateJoysticks();  
  	}
}
