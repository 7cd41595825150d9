/*
 * Shows a message in a box with a single confirmation button. All layout is computed once in the
 * constructor from the screen size. handleExternalPress tests the same button rectangle that
 * renderInternal draws. Subclasses can override getButtonsRowsNumber and renderContent;
 * getButtonsRowsNumber is called from this constructor, before a derived constructor's own body
 * runs. The four-argument constructor sets the label and handler through addRendererAction.
 */
using UnityEngine;

public class IntroInfo : GUIRendererObject {


	//percents
	protected float topMargin = 0.24f;
	protected float widthPerc = 0.8f;

	protected float defMargin = 3f;

	protected float buttonWidthPerc = 0.5f;
	protected float buttonHeightPerc = 0.12f;
	
	protected float marginBot = 0.03f;
	
	protected GUISkin currentSkin;

	protected string message;
	protected string buttonLabel;


	protected float buttonLocY;

	protected float buttonHeight;

	protected float boxHeight;
	protected float labelHeight;

	protected ActionClickHandler handlerOnConfirm;

	protected float buttonsRows= 1;

	public IntroInfo(MultiResSkin multiResSkin, string messageText):base(multiResSkin){

		buttonsRows = getButtonsRowsNumber ();

		currentSkin = multiResSkin.getGUISkinForScreenWidth(Screen.width);

		buttonHeight = buttonHeightPerc * Screen.height;

		boxHeight = (1 - topMargin) * Screen.height;
		// Label space is the box minus the button rows; on 720 px height: 547.2 - (86.4 + 3) =
		// 457.8.
		labelHeight =  boxHeight - buttonsRows*(buttonHeight+defMargin);


		message = messageText;

		// Button sits marginBot above the bottom edge; on 720 px height its top is 720 - 21.6 -
		// 86.4 = 612.
		buttonLocY = Screen.height - marginBot * Screen.height - buttonHeight;
	}

	public IntroInfo(MultiResSkin multiResSkin, string messageText,string label,ActionClickHandler handler):this(multiResSkin,messageText){


		addRendererAction(label,handler,true);

	}



	protected virtual float getButtonsRowsNumber(){

		return 1;
	}

	protected virtual void renderContent(float xloc){


		// The label starts at 0.8 of topMargin, slightly above the box top.
		GUI.Label(new Rect(currentX + (Screen.width - widthPerc * Screen.width) / 2f ,topMargin * Screen.height * 0.8f,widthPerc * Screen.width,labelHeight),message);


	
	}

	public override void renderInternal (){

		GUI.Box (new Rect(currentX + (Screen.width - widthPerc * Screen.width) / 2f, topMargin * Screen.height,widthPerc * Screen.width,boxHeight),string.Empty);

		renderContent (currentX + (Screen.width - widthPerc * Screen.width) / 2f);



		if(GUI.Button(new Rect(currentX + (Screen.width - buttonWidthPerc * Screen.width)/2, buttonLocY,buttonWidthPerc * Screen.width,buttonHeight),buttonLabel)){
			// A handler must have been set through addRendererAction before the first click.
			handlerOnConfirm();
		}
	}

	//parent method override
	public override void handleExternalPress (int px, int py){

		int buttonX = (int)(currentX + (Screen.width - buttonWidthPerc * Screen.width)/2);
		int buttonWidth = (int)(buttonWidthPerc * Screen.width);



		// Strict comparisons, so presses exactly on the button edge are ignored.
		if(px > buttonX && px < buttonX + buttonWidth && py > buttonLocY && py < buttonLocY + buttonHeight){
			handlerOnConfirm();
		}
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Each call replaces the label and handler; the enabled flag is not used.
	/// </summary>
	public override void addRendererAction (string name, ActionClickHandler handler, bool enabled){
		buttonLabel = name;
		handlerOnConfirm = handler;
	}
}
