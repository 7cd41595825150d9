/*
 * Drives the level-selection map scene. Touch, mouse or controller presses are raycast into the
 * world to pick a location, which opens either a start dialog or a dialog explaining the lock.
 * Edge-of-screen cursor events and bottom-bar presses pan the camera within fixed bounds. Start
 * converts layout fractions to pixels once and may show an advert and a congratulation dialog.
 * OnGUI draws the title, then the loading label, the open dialog or the bottom bar.
 */
using System;
using UnityEngine;

public class EigMapMenu : MonoBehaviour, OUYAControllerHandler
{
	private GUISkin buttonSkin;
	public MultiResSkin buttonSkinMs;
	
	private float titleWidthPercent = 0.6f;
	private ClickableImage gameTitle;
	public Texture titleTXT;
	public Texture2D upButtonTexture;
	public Texture2D downButtonTexture;
	public Texture2D rightButtonTexture;
	public Texture2D leftButtonTexture;
	
	//camera
	private float stepX = 3f;
	/// <summary>
	/// Pan limits on world x and z; a pan is applied on an axis only when a whole step from the
	/// current position stays inside them.
	/// </summary>
	private float cameraMaxX = 45f;
	private float cameraMinX = 32f;
	private float stepZ = 3f;
	private float cameraMaxZ = -6f;
	private float cameraMinZ = -16f;
	
	private EigMapLocation selectedMapLocation;
	/// <summary>
	/// These layout values are screen fractions until Start multiplies them into pixels in place,
	/// so that conversion must happen exactly once.
	/// </summary>
	private Vector2 labelLoc = new Vector2(0.05f, 0.24f);
	private float labelHeight = 0.125f;
	/// <summary>
	/// Holds the current IntroInfo or QuestionDialog; while it is not hidden it gets controller
	/// presses and is drawn instead of the bar.
	/// </summary>
	private IntroInfo activeDialog;
	private float bottomBarHeight = 0.15f;
	private float bottomBarContentHeight = 0.9f;
	private float bottomBarItemTopMargin;
	private float buttonWidth = 0.5f;
	private float defMargin = 0.01f;
	private bool loading = false;
	private GameManagerScript gameManager;
	public MultiResSkin multiSkin;
	/// <summary>
	/// Pan requested for this frame by cursor or button input; moveCamera applies it and resets it
	/// to zero.
	/// </summary>
	private float moveX = 0;
	private float moveZ = 0;
	
	public EigMapMenu() {
		
	}
	
	
	void Awake () {		
		Input.ResetInputAxes();
	}
	
	void Start () {
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManagerScript>();
		gameManager.updatePrizesCounter();
		if (UnityEngine.Random.value < 0.5f) { //50% szans :)
			gameManager.showAdvertIfNeeded();
			gameManager.cacheInterstitialIfNeeded();
		}
		
		buttonSkin = buttonSkinMs.getGUISkinForScreenWidth(Screen.width);
		int titleWidth = (int)(titleWidthPercent*Screen.width);
		float titleRatio = (float)titleWidth/(float)titleTXT.width;
		float titleTop = (gameManager.hasAdvert == true ? gameManager.advertTopMargin : 0f);
		gameTitle = new ClickableImage (titleTXT, titleRatio, (Screen.width - titleWidth) / 2, (int)titleTop, null, true);
		labelLoc.x = labelLoc.x*Screen.width;
		labelLoc.y = labelLoc.y*Screen.width;
		labelHeight = labelHeight*Screen.height;
		bottomBarHeight = bottomBarHeight * Screen.height;
		bottomBarContentHeight = bottomBarContentHeight * bottomBarHeight;
		// Centres the bar content vertically: on a 1000-pixel-high screen the bar is 150, its
		// content 135, and the top margin 7.5.
		bottomBarItemTopMargin = (bottomBarHeight - bottomBarContentHeight) / 2;
		buttonWidth = buttonWidth * Screen.width;
		defMargin = defMargin * Screen.width;
		
		// The all-gold message wins; the title-change check runs only when not every cup is gold.
		if (checkAllPrizes() == true) {
			activeDialog = new IntroInfo(multiSkin, 
			                                 "Congratulations!\n\nYou collected all golden cups!\n\n" +
			                                 "Now you can play further and please let us know that you need new missions and cars.\n\n" +
			                                 "Thanks for playing Cars & Guns!\n\n" +
			                                 "Bluefern Studio,", 
			                                 "BACK", new ActionClickHandler(onInfoHide));
			activeDialog.show();
		} else {
			string newTitle = gameManager.checkTitleChanged();
			if (newTitle != null) {
				activeDialog = new IntroInfo(multiSkin, 
				                                 "Congratulations!\n\n" +
				                                 "You have just gained new title thanks to your increasing fame!\n\n" +
				                                 "Now you will be called:\n\n" +
				                                 newTitle, 
				                                 "BACK", new ActionClickHandler(onInfoHide));
				activeDialog.show();
			}
			
		}
	}
	
	private bool checkAllPrizes() {
		return gameManager.hasAllGolden();
	}
	
	private void onInfoHide() {
		activeDialog.hide();
	}
	
	/// <summary>
	/// pressData holds the x position, y position and key code; the same values serve as pointer
	/// coordinates.
	/// </summary>
	public void handleButtonPressed(int[] pressData) {			
		// px and py are top-down pixel coordinates, the same system as the GUI rectangles used by
		// handleNavigationButtons.
		int px = pressData[0];
		int py = pressData[1];
		OuyaSDK.KeyEnum key = (OuyaSDK.KeyEnum)pressData[2];
		// Only the O button acts; other key codes are ignored.
		if (key == OuyaSDK.KeyEnum.BUTTON_O) {
			if (activeDialog != null && activeDialog.isHidden() == false) {
				activeDialog.handleExternalPress(px, py);
			} else {
				// Flipped to bottom-up screen coordinates for the raycast; a press within the
				// bottom bar goes to the bar buttons with the unflipped values.
				int y = Screen.height - py;							
				if (y > bottomBarHeight) {
					Vector3 point = new Vector3(px, y, 0f);
					handlePointPressed(point);
				} else {
					handleNavigationButtons(px, py);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Mouse picks are ignored in a frame where the camera pans, while a dialog is showing, and
		// over the bottom bar.
		if (!moveCamera()) {
			if (activeDialog == null || activeDialog.isHidden()) {
				if (Input.GetMouseButtonDown(0)) {
					if (Input.mousePosition.y > bottomBarHeight) {
						handlePointPressed(Input.mousePosition);
					}
				}
			}			
		}
		
		if (activeDialog != null) {
			activeDialog.updateLocation();
		}
	}
	
	protected void handlePointPressed(Vector3 screenPosition) {
		// Only hits on objects tagged MapObject count, and each of those must carry an
		// EigMapLocation, as it is used without a check.
		Ray ray = Camera.main.ScreenPointToRay(screenPosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10000f)) {
			if (hit.transform.tag == "MapObject") {
				GameObject objectHit = hit.transform.gameObject;
				selectedMapLocation = objectHit.GetComponent<EigMapLocation>();
				
				if (selectedMapLocation.isLocked() == false) {
					activeDialog = new QuestionDialog(selectedMapLocation.okButtonLabel, selectedMapLocation.cancelButtonLabel, 
						new ActionClickHandler(onSelectConfirm), new ActionClickHandler(onSelectCancel), multiSkin,
						selectedMapLocation.levelTitle + "\n\n" + selectedMapLocation.levelDescription);
					activeDialog.show();
				} else {
					string requireText = String.Empty;
					// A single-race location with a won cup is locked by that cup rather than by
					// missing cups, so it gets its own message.
					if (selectedMapLocation.singleRaceLocation == true && selectedMapLocation.hasPrize == true) {
						requireText = "THIS IS SINGLE RACE LOCATION\nYOU HAVE ALREADY WON THE CUP HERE";
					} else {
						requireText = "THIS LOCATION IS LOCKED.\n\n" + 
										"TO UNLOCK IT YOU NEED TO GAIN AT LEAST:\n\n" +
										selectedMapLocation.requiredGold + " GOLD CUPS\n" +
										selectedMapLocation.requiredSilver + " SILVER CUPS\n" +
										selectedMapLocation.requiredBronze + " BRONZE CUPS";
					}
					activeDialog = new IntroInfo(multiSkin, 
						selectedMapLocation.levelTitle + "\n\n" + requireText,
						"GO BACK", new ActionClickHandler(onSelectCancel));
					activeDialog.show();
				}
			}
		} 	
	}
	
	private void onSelectConfirm() {
		int levelToLoad;
		// A levelId of -1 marks a location that leads to the main menu scene instead of a track.
		if (selectedMapLocation.levelId == -1) {
			levelToLoad = gameManager.getMainMenuLevelId();
		} else {
			levelToLoad = gameManager.getTrackLevelId(selectedMapLocation.levelId);
		}
		
		loadLevelWithLoading(levelToLoad);
	}
	
	private void onSelectCancel() {
		activeDialog.hide();
		selectedMapLocation = null;
	}
	
	/// <summary>
	/// Called when the pointer reaches a screen edge; up maps to positive z and down to negative z.
	/// </summary>
	public void onCursorAchievedSide(CursorAchievedSide side) {
		if (side == CursorAchievedSide.LEFT) {
			moveX = 0 - stepX; //left
		} else if (side == CursorAchievedSide.RIGHT) {
			moveX = stepX; //right
		} else if (side == CursorAchievedSide.UP) {
			moveZ = stepZ;
		} else if (side == CursorAchievedSide.DOWN) {
			moveZ = 0 - stepZ;
		}
	}
	
	/// <summary>
	/// Moves by the pending pan times frame time, so a step of 3 covers 3 units per second while
	/// input keeps coming. An axis is refused when a whole step would leave its bounds: at x 43, a
	/// right step to 46 is refused against the 45 limit. Returns true whenever a pan was requested,
	/// even if both axes were refused.
	/// </summary>
	private bool moveCamera() {
		if (moveX == 0 && moveZ == 0) {
			return false;
		}
		float px = transform.position.x;
		if (transform.position.x + moveX <= cameraMaxX && transform.position.x + moveX >= cameraMinX)  {
			px += moveX * Time.deltaTime;
		} 
		float pz = transform.position.z;
		if (transform.position.z + moveZ <= cameraMaxZ && transform.position.z + moveZ >= cameraMinZ)  {
			pz += moveZ * Time.deltaTime;
		} 
		transform.position = new Vector3(px, transform.position.y, pz);
		moveX = 0;
		moveZ = 0;
		return true;
	}
	
	private void OnGUI() {
		
		// The title is drawn only when no advert is shown.
		if (gameTitle != null && gameManager.hasAdvert == false) {
			gameTitle.render();
		}
		
		if (loading) {
			gameManager.renderLoadingLabel();
		} else {
			if (activeDialog != null && activeDialog.isHidden() == false) {
				activeDialog.render();
			} else {
				renderMapControls();
			}				
		}
	}
	
	private void handleNavigationButtons(int px, int py) {
		// The return button's rectangle matches the one renderMapControls draws. Four squares of
		// bar-content height, from the left, pan left, right, up and down.
		float barTop = Screen.height - bottomBarHeight;
		barTop = barTop + bottomBarItemTopMargin;
		if (GameManagerScript.isPointInRect(px, py, new Rect(Screen.width - buttonWidth, barTop, buttonWidth - defMargin, bottomBarContentHeight))) {
			this.loadLevelWithLoading(gameManager.getMainMenuLevelId());
		}
		
		// On a 1000 by 1000 screen the squares start at x 10, 155, 300 and 445.
		float buttonX = defMargin;
		if (GameManagerScript.isPointInRect(px, py, new Rect(buttonX, barTop, bottomBarContentHeight, bottomBarContentHeight))) {
			moveX = 0f - stepX;
		}
		buttonX = buttonX + defMargin + bottomBarContentHeight;
		if (GameManagerScript.isPointInRect(px, py, new Rect(buttonX, barTop, bottomBarContentHeight, bottomBarContentHeight))) {
			moveX = stepX;
		}
		buttonX = buttonX + defMargin + bottomBarContentHeight;
		if (GameManagerScript.isPointInRect(px, py, new Rect(buttonX, barTop, bottomBarContentHeight, bottomBarContentHeight))) {
			moveZ = stepZ;
		}		
		buttonX = buttonX + defMargin + bottomBarContentHeight;
		if (GameManagerScript.isPointInRect(px, py, new Rect(buttonX, barTop, bottomBarContentHeight, bottomBarContentHeight))) {
			moveZ = 0 - stepZ;
		}		
	}
	
	private void renderMapControls() {
		float barTop = Screen.height - bottomBarHeight;
		GUI.Box(new Rect(0f, barTop, Screen.width, bottomBarHeight), String.Empty);
		GUI.skin = buttonSkin;
		barTop = barTop + bottomBarItemTopMargin;
		if (GUI.Button(new Rect(Screen.width - buttonWidth, barTop, buttonWidth - defMargin, bottomBarContentHeight), "RETURN TO PARKING LOT")) {
			this.loadLevelWithLoading(gameManager.getMainMenuLevelId());
		}
		float labelX = 4 * defMargin;
		GUI.Label(new Rect(labelX, barTop, buttonWidth - defMargin, bottomBarContentHeight), "CHOOSE YOUR LEVEL");
	}
	
	/// <summary>
	/// Sets loading first so OnGUI shows only the loading label while the level loads.
	/// </summary>
	public void loadLevelWithLoading(int levelIndex) {
		loading = true;
		Application.LoadLevel(levelIndex);
	}
	
}
