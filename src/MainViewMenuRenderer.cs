/*
 * Main menu of seven textured image buttons that slides in from the left and out again. The
 * constructor scales every texture by one factor, chosen so the go texture is a quarter of screen
 * height, and lays them out. Calls to addRendererAction bind handlers in call order to buttons 0
 * to 6: cars, tuning, shop, go, options, the iLike image and the addon image. update passes
 * currentX to each image every frame, and the show and hide methods animate currentX between
 * -Screen.width and 0.
 */
using UnityEngine;

public class MainViewMenuRenderer : GUIRendererObject {
	
	int buttonWidth;
	int topMargin;

	float topMarginPerc = 0.2f;
	float buttonWidthToScWidth = 0.29f;

	ClickableImage[] buttons;
	
	int buttonsCount = 7;

	int firstFreeIndex;
	
	
	public MainViewMenuRenderer(Texture carsTXT,Texture tuningTXT,Texture shopTXT,Texture goTXT,Texture optionsTXT,Texture iLikeTXT,Texture addonTxt){
		currentX = Screen.width;
		topMargin = (int)(topMarginPerc * Screen.height);
		
		buttons = new ClickableImage[buttonsCount];

		// Example: height 720 and a 180 px go texture give coef 1, so buttons are drawn at texture
		// size.
		float coef = Screen.height/4f/goTXT.height;
		buttonWidth = (int)(coef * carsTXT.width);
		
		int buttonHeight = (int)(coef * goTXT.height);
		// The first button sits three button heights above the bottom, e.g. 720 - 540 = 180.
		int currentY = Screen.height - 3 * buttonHeight;
		int buttonX = Screen.width / 100;
		int margin = buttonX;
		
		buttons[0] = new ClickableImage(carsTXT,coef,buttonX,currentY,null,false);
		
		// Each following row is one button height lower, and the second row is also raised by the
		// margin; the third row holds shop on the left, go centred and options on the right.
		currentY -= margin;
		currentY += buttonHeight;
		
		buttons[1] = new ClickableImage(tuningTXT,coef,buttonX,currentY,null,false);
		
		currentY +=  buttonHeight;
		
		buttons[2] = new ClickableImage(shopTXT,coef,buttonX,currentY,null,false);
		buttonX = (int)((Screen.width - coef * goTXT.width) / 2) - margin;
		buttons[3] = new ClickableImage(goTXT,coef,buttonX,currentY,null,false);
		
		buttonX = (int)(Screen.width - coef * optionsTXT.width) - margin;
		buttons[4] = new ClickableImage(optionsTXT,coef,buttonX,currentY,null,false);
		
		buttonX = (int)(Screen.width - coef * iLikeTXT.width) - margin;


		// Requires a GameObject named GameManager with a GameManagerScript at construction time.
		GameManagerScript gameManager = GameObject.Find ("GameManager").GetComponent<GameManagerScript> ();

		// The top row moves below the advert when one is shown.
		currentY = gameManager.hasAdvert ? (int)gameManager.advertTopMargin : 0;


		buttons[5] = new ClickableImage(iLikeTXT,coef,0,currentY,null,false);


		// The addon image is drawn at 70% scale, right-aligned in the top row.
		float coef2 = coef * 0.7f;
		buttonX = (int)(Screen.width - coef2 * addonTxt.width);
		buttons[6] = new ClickableImage(addonTxt,coef2,buttonX,currentY,null,false);
	}
	
	public override void renderInternal (){
		
		
		
		for(int i=0;i<buttonsCount;i++){
			
			buttons[i].render();
		}
	}

	protected override void changeLocationOnShow(){
		
		if(currentX < 0){
			// Moves showingSpeed pixels per second, then snaps to 0 and marks the menu SHOWN.
			currentX += Time.deltaTime * showingSpeed;
		}
		
		
		
		if(currentX >= 0){
			
			currentX = 0;
			
			currShowState = ShowState.SHOWN;
		}
	}

	protected override float getInitialX(){
		return -Screen.width;
	}

	protected override void changeLocationOnHide(){
		
		if(currentX > -Screen.width){
			
			// Slides left until -Screen.width, then snaps there and marks the menu HIDDEN.
			currentX -= Time.deltaTime * showingSpeed;
		}
		
		
		
		if(currentX <= -Screen.width){
			
			currentX = -Screen.width;
			
			currShowState = ShowState.HIDDEN;
		}
		
		
	}
	
	
	
	protected override void update(){
		
		for(int i=0;i<buttonsCount;i++){
			
			buttons[i].setXOffset(currentX);
		}
	}
	
	
	
	
	
	//handling buttons
	public override void handleExternalPress (int posx, int posy){
		
		Debug.Log("Checking click at pos: " + posx + " " + posy);
		
		for(int i=0;i<buttonsCount;i++){
			
			// Each image tests the point against its own rectangle.
			buttons[i].checkClicked(posx,posy);
		}
		
	}
	


	public override void addRendererAction (string name, ActionClickHandler handler, bool enabled){
		
		// Calls after the seventh are ignored, and the name argument is not used.
		if(firstFreeIndex < buttonsCount){
			
			buttons[firstFreeIndex].setHandler(handler);
			
			buttons[firstFreeIndex].setEnabled(enabled);
			
			firstFreeIndex ++;
		}
		
	}

}
