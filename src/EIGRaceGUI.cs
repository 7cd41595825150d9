/*
 * Runs a race scene's HUD and menu overlays on top of the EigRaceEngine on the same object. At
 * Start it converts layout fractions to pixels, builds the options and controls menus, and shows
 * the race start panel. Update reads buttons, moves overlays, reacts to a finished race and
 * refreshes the HUD strings. OnGUI draws either the loading label or the HUD, countdown and
 * overlays. Overlays are swapped through an active/previous pair. Every scene change goes through
 * loadLevelWithLoading.
 */
using UnityEngine;
using System.Collections;

public class EIGRaceGUI : MonoBehaviour,OUYAControllerHandler {

		private GUISkin raceBoxSkin;
		
		private GUISkin raceReturnToRoadSkin;
		private GUISkin preRaceCounterSkin;
		
		protected EigRaceEngine raceEngineScript;
		
		protected string checkpointInfo = string.Empty;

		protected string raceTimeString = string.Empty;
		protected string lastPlayerTimeString = string.Empty;
		protected string lastSpeedString;
		protected string speedText = "Speed: ";
		protected string preRaceTimeCounterLabel = string.Empty;
		protected float carSpeed;
		
		public string raceTitle = "TIME RACE";

		protected float infoWidthPercent = 0.33f;
		protected float infoHeightPercentage = 0.18f;
	
		/// <summary>
		/// This starts as a fraction but initComponents replaces it with the manager's pixel advert
		/// margin or 0; it then offsets the top-anchored buttons.
		/// </summary>
		private float advertHeight = 0.1f;

		protected GameManagerScript gameManager;
		
		protected bool loading;
		
		private Rect infoBoxRect;

		private Rect cameraRect;
		private Rect endGameRect;
		private Rect optionsButtonRect;

		/// <summary>
		/// These are converted to pixels in initComponents.
		/// </summary>
		protected float returnToGameXLocPerc = 0.77f;
		protected float returnToMapButWPerc = 0.23f;
		protected float returnToGameHPerc = 0.1f;
		
		private float cameraWFactor = 0.15f;

		protected SteeringWheel steeringWheel;
		protected bool showPreRaceTimeCounter;
		
		public bool singleRaceLocation;
		
		protected RaceStartInfo raceStartInfo;
		
		protected ControlsRenderer controlsRenderer;
		protected OptionsRenderer optionsRenderer;
		
		protected GUIRendererObject activeRenderer;
		protected GUIRendererObject prevRenderer;

		/// <summary>
		/// lastCameraPressTime and pressCameraTimeout allow at most one camera change per half
		/// second, whatever button triggers it.
		/// </summary>
		private float lastCameraPressTime;
		private float pressCameraTimeout = 0.5f;
		
		private void Start() {
				initComponents();
		}

		/// <summary>
		/// The engine script must be fetched first, because the steering wheel, speed string and
		/// best time all read it. The pixel conversions multiply fields in place, so this method
		/// must run only once.
		/// </summary>
		protected void initComponents() {
				Debug.Log("Initing GUI RACE");
				lastCameraPressTime = Time.time;
				raceEngineScript = GetComponent<EigRaceEngine>();
				steeringWheel = raceEngineScript.steeringWheel;
				gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
				updateSpeedString();
				raceEngineScript.loadBestTime();
				infoWidthPercent *= Screen.width;
				infoHeightPercentage *= Screen.height;
				returnToGameXLocPerc *= Screen.width;
				returnToMapButWPerc *= Screen.width;
				returnToGameHPerc *= Screen.height;
				if (gameManager.hasAdvert) {
					advertHeight = gameManager.advertTopMargin;
				} else {
					advertHeight = 0;
				}
				// For example, a 720 px tall screen gives an info height of 129.6 and a shared row
				// height of 155.52.
				float hForAll = infoHeightPercentage * 1.2f;
				float cameraWidth = cameraWFactor * Screen.width;
				// The negative x pushes the camera button's left edge just off screen; it sits
				// below any advert.
				cameraRect = new Rect (-10, 1 + advertHeight, cameraWidth, hForAll);
				// The info box is anchored to the bottom edge, 40 px from the left.
				infoBoxRect = new Rect (40, Screen.height - hForAll, infoWidthPercent, hForAll);
				optionsButtonRect = new Rect (returnToGameXLocPerc, 1, returnToMapButWPerc, infoHeightPercentage);
				endGameRect = new Rect ((Screen.width - returnToMapButWPerc) / 2, 1 + advertHeight, returnToMapButWPerc, infoHeightPercentage);
				initSkins ();
				initOptionsRenderers ();
				showRaceInitialInfo ();
		}

		/// <summary>
		/// pressData holds the pointer x, y and key code, in that order; presses go only to a
		/// visible renderer.
		/// </summary>
		public void handleButtonPressed(int[] pressData) {
				int px = pressData[0];
				int py = pressData[1];
				if (activeRenderer != null && !activeRenderer.isHidden ()) {
							activeRenderer.handleExternalPress (px, py);
				}
		}

		private void initOptionsRenderers() {
				optionsRenderer = new OptionsRenderer (gameManager.optionsMultiResSkin, "OPTIONS", 1, 5, 0.24f, 0.2f, 0.03f);
				controlsRenderer = new ControlsRenderer (gameManager, gameManager.optionsMultiResSkin, "CONTROLS", 1, 5, 0.24f, 0.2f, 0.01f);
				// Only the options menu gets these callbacks: showing it pauses the engine, and
				// hiding it reapplies steering sensitivity.
				optionsRenderer.setOnShownCallback (new ActionClickHandler (onInnerGUIShown));
				optionsRenderer.setOnHiddenCallback (new ActionClickHandler (onInnerGUIHidden));
				addOptionsActions ();
				addControlsActions ();
		}

		public void onCursorAchievedSide (CursorAchievedSide side) {
				
		}

		/// <summary>
		/// With a best time of 42.5 and a last time of 45.123, the block reads "Your time: 45.12
		/// seconds" then "Your best time: 42.50 seconds". The last time is shown only when a best
		/// time exists. Without a best time, the message is the title, the prizes and the no-record
		/// line.
		/// </summary>
		protected virtual string prepareRaceStartInfoMessage() {
				if (raceEngineScript.getBestPlayerTime () > 0) {
							lastPlayerTimeString = "\nYour best time: " + raceEngineScript.getBestPlayerTime ().ToString ("0.00") + " seconds";
							if (raceEngineScript.getRaceTime () > 0) {
									string lastRaceTimeString = "\nYour time: " + raceEngineScript.getRaceTime ().ToString ("0.00") + " seconds";
									lastPlayerTimeString = lastRaceTimeString + lastPlayerTimeString;
							}
				} else {
						lastPlayerTimeString = string.Empty;
				}
				string prizesString = "Gold Prize for " + raceEngineScript.goldTime + " seconds, Silver for " + raceEngineScript.silverTime + " seconds, Bronze for " + raceEngineScript.bronzeTime + " seconds\n";
				string message = raceTitle+"\n\n " + prizesString + "\nThere is no record time yet, let's set one!\n\n";
				if (raceEngineScript.getBestPlayerTime () > 0) {		
						message = raceEngineScript.getPrizeInfo () + "\n" + lastPlayerTimeString + "\n\n" + raceTitle + "\n" + prizesString;
				}
				return message;
		}

		/// <summary>
		/// A new panel is built on each call and assigned directly, without going through
		/// replaceActiveRenderer, so prevRenderer is left as it was.
		/// </summary>
		protected void showRaceInitialInfo(string prefixString="") {				
				string infoMessage = prefixString+prepareRaceStartInfoMessage ();
				raceStartInfo = new RaceStartInfo (new ActionClickHandler (onRaceStart), new ActionClickHandler (onRaceEnd), new ActionClickHandler (onLeaders), gameManager.infoBoxMultiResSkin, infoMessage, gameManager, gameManager.controlsImage);
				raceStartInfo.setOnShownCallback (new ActionClickHandler (onInnerGUIShown));
				setRaceInitialInfoExtraLabels ();
				activeRenderer = raceStartInfo;
				activeRenderer.show();
				gameManager.showAdvertIfNeeded();
		}
		
		/// <summary>
		/// Subclasses override this to relabel or extend the start panel.
		/// </summary>
		protected virtual void setRaceInitialInfoExtraLabels() {
			raceStartInfo.setStartButtonLabel("START RACE!");
		}

		private void onInnerGUIShown() {
				raceEngineScript.pauseGame();
		}

		private void onInnerGUIHidden() {
				steeringWheel.updateSensitivity();
		}


		protected void onRaceStart() {
				// The panel is hidden before the countdown starts, so the finish check in
				// updateLogic can later see it hidden.
				raceStartInfo.hide();
				handleRaceStarted ();
				gameManager.cacheInterstitialIfNeeded();
		}

		public void onRaceEnd() {
				// A finished or abandoned race goes to the map menu, while returnToParking and
				// onEndRace go to the main menu.
				loadLevelWithLoading(gameManager.getMapMenuLevelId());
		}

		public void returnToParking() {
				loadLevelWithLoading(gameManager.getMainMenuLevelId());
		}

		private void onLeaders() {
				gameManager.openLeaderboardWithId (raceEngineScript.leaderboardId);
		}

		protected void initSkins() {
				raceBoxSkin = gameManager.raceGUIMultiResSkin.getGUISkinForScreenWidth (Screen.width);
				raceReturnToRoadSkin = gameManager.raceGUIMultiResSkin.getGUISkinForScreenWidth (Screen.width);
				preRaceCounterSkin = gameManager.raceCounterMultiResSkin.getGUISkinForScreenWidth(Screen.width);
		}

		private void updateSpeedString() {
				carSpeed = raceEngineScript.getPlayerSpeed ();
				// The "0" format rounds to whole numbers, so 26.8224 m/s shows as "Speed: 60 mph".
				carSpeed = gameManager.Convert_Meters_Per_Second_To_Miles_Per_Hour (carSpeed);
				lastSpeedString = speedText + carSpeed.ToString ("0") + " mph";
		}

		/// <summary>
		/// The coroutine shows 3, 2, 1 and GO one second apart, each with its sound. The race
		/// starts at GO, and the label stays one more second. handleRestartRace stops it with
		/// StopAllCoroutines.
		/// </summary>
		protected IEnumerator showStartCounter() {
				gameManager.playLevelMusic(raceEngineScript.getTrackId());
				showPreRaceTimeCounter = true;
				preRaceTimeCounterLabel = "3";
				raceEngineScript.play3Audio();
				yield return new WaitForSeconds(1f);
				preRaceTimeCounterLabel = "2";
				raceEngineScript.play2Audio();
				yield return new WaitForSeconds(1f);				
				preRaceTimeCounterLabel = "1";
				raceEngineScript.play1Audio();
				yield return new WaitForSeconds(1f);
				preRaceTimeCounterLabel = "GO!";
				raceEngineScript.playGoAudio();
				raceEngineScript.startRace();	
				yield return new WaitForSeconds(1f);
				showPreRaceTimeCounter = false;
				yield break; 
		}

		protected virtual string getCheckPointInfoString() {
				int currentCheckpoint = raceEngineScript.currentCheckpoint;
				int checkpointCount = raceEngineScript.checkpointsArray.Length;
				// With 5 checkpoints, values up to 5 show "Checkpoint n/5", and 6 or more shows
				// "Go to Finish!".
				if (currentCheckpoint <= checkpointCount) {
						return "Checkpoint " + raceEngineScript.currentCheckpoint + "/" + raceEngineScript.checkpointsArray.Length;
				} else {
					return "Go to Finish!";
				}
		}

		private void Update() {
				updateLogic();       
		}
		
		protected void handleInput() {
				if (OuyaExampleCommon.GetButton(OuyaSDK.KeyEnum.BUTTON_Y, OuyaExampleCommon.Player) ||  OuyaExampleCommon.GetButton( OuyaSDK.KeyEnum.BUTTON_RB,OuyaExampleCommon.Player) || Input.GetKeyDown(KeyCode.Y)) {
						if (Time.time-lastCameraPressTime>pressCameraTimeout) {
							lastCameraPressTime = Time.time;
							raceEngineScript.changeCamera();
						}
				}
						
				// Options open only when they are not already the visible active overlay.
				if ((OuyaExampleCommon.GetButton( OuyaSDK.KeyEnum.BUTTON_U,OuyaExampleCommon.Player) || Input.GetKeyDown(KeyCode.U)) && (optionsRenderer!=activeRenderer || optionsRenderer.isHidden())) {
						onShowOptions();				
				}

		}

		protected void updateLogic() {
				// Input is read before the overlays move, so a menu opened this frame is
				// positioned in the same frame.
				handleInput();
				if (prevRenderer!=null) {
					prevRenderer.updateLocation();
				}
				if (activeRenderer!=null) {
					activeRenderer.updateLocation();
				}
				// Requiring the start panel to be hidden keeps this from firing while that panel
				// is still up after a finish.
				if (raceStartInfo!=null && raceEngineScript.isRaceFinished() && raceStartInfo.isHidden()) {
						handleRaceCompleted();
				}
				// The HUD strings keep updating during the countdown, because drawInRaceGUI shows
				// them then too.
				if ( raceEngineScript.isRaceStarted() || showPreRaceTimeCounter) {
						checkpointInfo = getCheckPointInfoString();
						raceTimeString = getTimeString();
						updateSpeedString();
				}
				checkBack();
		}

		/// <summary>
		/// Multi-race locations reopen the start panel for another run; single-race locations show
		/// the result with a button back to the map and keep the game paused.
		/// </summary>
		protected virtual void handleRaceCompleted() {
				raceEngineScript.showControllerCrosshair();
				if (!singleRaceLocation) {
						showRaceInitialInfo();
						raceEngineScript.setBeforeStart();
				} else {
						showRaceEndInfo();
						raceEngineScript.setBeforeStart();
						raceEngineScript.pauseGame();
				}
		}

		protected void showRaceEndInfo() {
				showMessage(raceEngineScript.getPrizeInfo(),"GO BACK",new ActionClickHandler(onRaceEnd));
				gameManager.showAdvertIfNeeded();
				gameManager.cacheInterstitialIfNeeded();
		}
		
		protected virtual string getTimeString() {
				return "Time: " + raceEngineScript.getRaceTime().ToString("0.00");
		}

		protected void renderCommonControls() {
				// Once loading has begun, only the loading label is drawn.
				if (loading) {
						gameManager.renderLoadingLabel();
						return;
				}
				if (showPreRaceTimeCounter || raceEngineScript.isRaceStarted()) {
						drawInRaceGUI();
				}
				if (showPreRaceTimeCounter) {
						renderPreRaceTimeCounter ();
				}
				drawOptionsRenders();
		}	
		
		private void OnGUI() {
				GUI.depth = 1;
				renderCommonControls();
		}
		
		private void renderPreRaceTimeCounter() {
				GUI.skin = preRaceCounterSkin;
				renderLabelWithShadow(0,0,Screen.width,Screen.height,preRaceTimeCounterLabel);
		}

		protected void renderLabelWithShadow(float x,float y, float width, float height,string textToRender) {
				float shadowOffsetX = 3;
				float shadowOffsetY = 3;
				// The dark copy is drawn 3 px down-right first, then the white text over it; the
				// content colour is left white afterwards, not restored.
				GUI.contentColor = new Color(0,0,0,0.9f);
				GUI.Label(new Rect(x+shadowOffsetX,y + shadowOffsetY,width,height),textToRender);
				GUI.contentColor = new Color(1,1,1,1);
				GUI.Label(new Rect(x,y,width,height),textToRender);
		}
		
		private void renderSteeringWheelAndPedals() {
				steeringWheel.render ();
		}

		private void drawPreRaceGUI() {
				if (raceStartInfo!=null && !raceStartInfo.isHidden()) {
						raceStartInfo.render();
				}
		}

		protected virtual void handleRaceStarted() {
				raceEngineScript.setSelectedCarId (gameManager.getCurrentCarId());
				raceEngineScript.prepareRace();
				StartCoroutine (showStartCounter());
		}	
				
		/// <summary>
		/// Escape opens options when the overlay is hidden, closes options when they are shown,
		/// goes from controls back to options, and otherwise ends the race. Menu only toggles
		/// options.
		/// </summary>
		protected void checkBack()
		{
				if(Input.GetKeyDown(KeyCode.Escape))
				{
						if (activeRenderer!=null && activeRenderer.isHidden()) {
								onShowOptions();
						} else if (activeRenderer!=null && activeRenderer==optionsRenderer && !optionsRenderer.isHidden()) {
								onHideOptions();
						} else if (activeRenderer!=null && activeRenderer==controlsRenderer && !controlsRenderer.isHidden()) {
								onShowOptions();
						} else {
							onEndRace();
						}
				} else if (Input.GetKeyDown(KeyCode.Menu)) {
							if (activeRenderer!=null && activeRenderer.isHidden()) {
									onShowOptions();
							} else if (activeRenderer!=null && activeRenderer==optionsRenderer && !optionsRenderer.isHidden()) {
									onHideOptions();
							}
				}
		}

		protected void loadLevelWithLoading(int levelIndex) {
				if (!loading) {
						// Time scale is reset because the game may be paused by a menu. The
						// loading flag blocks repeated loads and switches OnGUI to the loading
						// label.
						Time.timeScale = 1f;
						loading = true;
						Application.LoadLevel(levelIndex);
				}
		}

		
		
		public void handleReturnToMap() {
			// The car respawns only while a race is running, so this does nothing before the
			// start.
			if (raceEngineScript.isRaceStarted()) {
				raceEngineScript.respawnCarInLastCheckpoint();
			}
		}

		protected void drawInRaceGUI()
		{
			
				
				GUI.skin = raceBoxSkin;
				gameManager.renderLabelWithShadow(infoBoxRect.x,infoBoxRect.y,infoBoxRect.width,infoBoxRect.height,raceTimeString+"\n" + checkpointInfo + "\n" + lastSpeedString, 1f, 1f);
				GUI.skin = raceReturnToRoadSkin;
				// The on-screen camera and options buttons are drawn only with touch support
				// enabled.
				if (gameManager.touchSupportEnabled) {
					if(GUI.Button(cameraRect,gameManager.cameraImage))
					{
							raceEngineScript.changeCamera();
					}
					if(GUI.Button(optionsButtonRect,"Options"))
					{
							onShowOptions();
					}
				}
				
				// The wheel and pedals are drawn for every steering method except the joystick.
				if (gameManager.getSteeringMethod()!=SteeringMethod.JOYSTICK) {
						renderSteeringWheelAndPedals();
				}
					
		}

		protected void drawOptionsRenders() {
			// The previous overlay is drawn first, so the active one lands on top if both are
			// visible.
			if (prevRenderer!=null && !prevRenderer.isHidden()) {
					prevRenderer.render();
			}
			if (activeRenderer!=null && !activeRenderer.isHidden()) {
					activeRenderer.render();
			}
		}
		
		protected void onEndRace() {
				loadLevelWithLoading(gameManager.getMainMenuLevelId());
		}

		public void showMessage(string message,string buttonLabel,ActionClickHandler onConfirm) {
				raceEngineScript.showControllerCrosshair();
				IntroInfo newIntroInfo = new IntroInfo (gameManager.infoBoxMultiResSkin, message, buttonLabel, onConfirm);
				replaceActiveRenderer (newIntroInfo);
		}

		private void replaceActiveRenderer(GUIRendererObject renderer) {
				// The outgoing overlay is hidden but kept as prevRenderer before the new one is
				// shown.
				if (activeRenderer!=null && !activeRenderer.isHidden()) {
						activeRenderer.hide ();
				}
				prevRenderer = activeRenderer;
				activeRenderer = renderer;
				activeRenderer.show ();
		}

		private void onShowControls() {
				replaceActiveRenderer (controlsRenderer);
		}

		private void onShowOptions() {
				replaceActiveRenderer (optionsRenderer);
				raceEngineScript.showControllerCrosshair();
		}

		/// <summary>
		/// This hides whichever overlay is active, not only options, then resumes play.
		/// </summary>
		private void onHideOptions() {
				raceEngineScript.hideCrosshairController();
				if (activeRenderer!=null) {
					activeRenderer.hide ();
				}
				raceEngineScript.unpauseGame();
		}

		private void addControlsActions() {
				controlsRenderer.addRendererAction("BACK", new ActionClickHandler(onReturnFromControls),true);
				controlsRenderer.addRendererAction("ARROWS", new ActionClickHandler(onArrowsControl),true);
				
				controlsRenderer.addRendererAction("STEERING WHEEL", new ActionClickHandler(onSteeringWheelControl),true);
				controlsRenderer.addRendererAction("G-SENSOR", new ActionClickHandler(onGSensorControl),true);
				controlsRenderer.addRendererAction("TILT!", new ActionClickHandler(onTiltControl),true);
				// Enable states are refreshed after every action is added, so the current steering
				// method's entry is marked.
				controlsRenderer.updateEnableState();
		}

		private void addOptionsActions() {
				optionsRenderer.addRendererAction("BACK", new ActionClickHandler(onHideOptions),true);
				optionsRenderer.addRendererAction("RETURN TO ROAD", new ActionClickHandler(onReturnToRoad),true);
				optionsRenderer.addRendererAction("RESTART RACE", new ActionClickHandler(handleRestartRace),true);
				optionsRenderer.addRendererAction("CONTROLS", new ActionClickHandler(onShowControls),true);
				optionsRenderer.addRendererAction("END RACE", new ActionClickHandler(onEndRace),true);
		}

		private void onReturnToRoad() {
				// The car respawns first; then the menu closes and play resumes.
				handleReturnToMap ();
				onHideOptions();
		}			
		
		/// <summary>
		/// The race state is reset and a running countdown stopped before the countdown starts
		/// again, and the options are closed last so the game is unpaused.
		/// </summary>
		private void handleRestartRace() {
				raceEngineScript.setBeforeStart();
				StopAllCoroutines();
				handleRaceStarted ();
				onHideOptions ();
		}
		
		private void onTiltControl() {
				// Tilt and G-sensor record the device's starting pose before switching, while the
				// wheel and arrows do not.
				steeringWheel.recordStartingDevicePosition ();
				gameManager.persistCurrentControlSensitivity ();
				gameManager.setSteeringMethod (SteeringMethod.TILT);
				gameManager.persistCurrentControl ();
				controlsRenderer.updateEnableState ();
		}

		private void onGSensorControl() {
				steeringWheel.recordStartingDevicePosition ();
				gameManager.persistCurrentControlSensitivity ();
				gameManager.setSteeringMethod (SteeringMethod.GSENSOR);
				gameManager.persistCurrentControl ();
				controlsRenderer.updateEnableState ();
		}
		private void onSteeringWheelControl() {
				gameManager.persistCurrentControlSensitivity ();
				gameManager.setSteeringMethod (SteeringMethod.STEERING_WHEEL);
				gameManager.persistCurrentControl ();
				controlsRenderer.updateEnableState ();
		}

		private void onArrowsControl() {
				gameManager.persistCurrentControlSensitivity ();
				gameManager.setSteeringMethod (SteeringMethod.ARROWS);
				gameManager.persistCurrentControl ();
				controlsRenderer.updateEnableState ();
		}

		private void onReturnFromControls() {
				// Sensitivity is saved before leaving controls, then the options menu is shown
				// again.
				gameManager.persistCurrentControlSensitivity ();
				onReturnToOptions();
		}

		private void onReturnToOptions() {
				onShowOptions();
		}
}
