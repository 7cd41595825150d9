/*
 * Yes/no dialog built on the IntroInfo panel. A centred box, shifted by the slide position
 * currentX, holds the message and two equal buttons. renderInternal draws them and saves their
 * geometry, and handleExternalPress uses that geometry to run the same handlers for presses found
 * outside the GUI.
 */
using UnityEngine;

public class QuestionDialog : IntroInfo {
	protected ActionClickHandler onYes; 
	protected ActionClickHandler onNo; 
	private float boxX; 
	private float buttonWidth;
	protected string yesStr = "YES"; 
	protected string noStr = "NO"; 
	
	public QuestionDialog(ActionClickHandler onYesHandler, ActionClickHandler onNoHandler, MultiResSkin multiResSkin, string messageText) : base(multiResSkin, messageText){
		this.onYes = onYesHandler; 
		this.onNo = onNoHandler; 
		// Replaces the base margin with 2% of the screen height.
		this.defMargin = 0.02f  * Screen.height; 
	}
	
	public QuestionDialog(string yesLabel, string noLabel, ActionClickHandler onYesHandler, ActionClickHandler onNoHandler, MultiResSkin multiResSkin, string messageText) : this(onYesHandler, onNoHandler, multiResSkin, messageText){
		this.yesStr = yesLabel;
		this.noStr = noLabel;
	}
	
	/// <summary>
	/// Virtual, so a subclass can draw other content in the top of the box while keeping the
	/// buttons.
	/// </summary>
	protected virtual void renderContent(float xloc){
		// render message
		GUI.Label(new Rect(xloc, 0.8f  * topMargin * Screen.height, widthPerc * Screen.width, labelHeight), message );
	}
	
	public override void renderInternal(){
		this.boxX = currentX + (Screen.width - widthPerc * Screen.width)/2f; 
		// The two buttons share the box width minus three margins: a 600 px box with a 10 px
		// margin gives 285 px each, at boxX+10 and boxX+305.
		this.buttonWidth = (widthPerc * Screen.width - 3f  * defMargin)/2f;
		// render background
		GUI.Box(new Rect(boxX, topMargin * Screen.height, widthPerc * Screen.width, boxHeight), string.Empty);
		renderContent(boxX);
		if(GUI.Button(new Rect(boxX + defMargin, buttonLocY, buttonWidth, buttonHeight), yesStr)){
			onYes.Invoke();
		}
		if(GUI.Button(new Rect(boxX + buttonWidth + 2f * defMargin, buttonLocY, (widthPerc * Screen.width - 3f  * defMargin)/2, buttonHeight), noStr)){
			onNo.Invoke();
		}
	}
	
	/// <summary>
	/// Relies on boxX and buttonWidth saved by the last renderInternal, so nothing matches before the
	/// first render.
	/// </summary>
	public override void handleExternalPress (int px, int py)
	{
		if(px > boxX + defMargin && px < boxX + defMargin + buttonWidth){
			if(py > buttonLocY&& py < buttonLocY + buttonHeight){
				onYes.Invoke();
			}
		}
		if(px > boxX + buttonWidth + 2 * defMargin && px < boxX + buttonWidth + 2 * defMargin +  (widthPerc * Screen.width - 3  * defMargin)/2){
			if(py > buttonLocY && py < buttonHeight + buttonLocY){
				onNo.Invoke();
			}
		}
	}
	
	public override void addRendererAction (string name, ActionClickHandler handler, bool enabled)
	{
	}
}
