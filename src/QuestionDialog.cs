using UnityEngine;

public class QuestionDialog : IntroInfo {
	protected ActionClickHandler onYes; 
	protected ActionClickHandler onNo; 
	private float boxLoc; 
	private float butW;
	protected string yesStr = "YES"; 
	protected string noStr = "NO"; 
	
	public QuestionDialog(ActionClickHandler onYesH, ActionClickHandler onNoH, MultiResSkin mSki, string mess) : base(mSki, mess){
		this.onYes = onYesH; 
		this.onNo = onNoH; 
		// The margin is 2% of the screen height, e.g. 21.6 px at 1080.
		this.defMargin = 0.02f  * Screen.height; 
	}
	
	public QuestionDialog(string yess, string nos, ActionClickHandler onYesH, ActionClickHandler onNoH, MultiResSkin mSki, string mess) : this(onYesH, onNoH, mSki, mess){
		this.yesStr = yess;
		this.noStr = nos;
	}
	
	protected virtual void renderContent(float xloc){
		// render message
		GUI.Label(new Rect(xloc, 0.8f  * topMargin * Screen.height, widthPerc * Screen.width, labelHeight), message );
	}
	
	public override void renderInternal(){
		// Centres the box horizontally and slides it with currentX.
		this.boxLoc = currentX + (Screen.width - widthPerc * Screen.width)/2f; 
		// Two buttons share the box width minus three margins (left, middle, right).
		this.butW = (widthPerc * Screen.width - 3f  * defMargin)/2f;
		// render background
		GUI.Box(new Rect(boxLoc, topMargin * Screen.height, widthPerc * Screen.width, boxHeight), string.Empty);
		renderContent(boxLoc);
		if(GUI.Button(new Rect(boxLoc + defMargin, buttonLocY, butW, buttonHeight), yesStr)){
			onYes.Invoke();
		}
		if(GUI.Button(new Rect(boxLoc + butW + 2f * defMargin, buttonLocY, (widthPerc * Screen.width - 3f  * defMargin)/2, buttonHeight), noStr)){
			onNo.Invoke();
		}
	}
	
	/// <summary>
	/// Relies on boxLoc and butW saved by the last renderInternal, so nothing matches before the
	/// first render.
	/// </summary>
	public override void handleExternalPress (int px, int py)
	{
		if(px > boxLoc + defMargin && px < boxLoc + defMargin + butW){
			if(py > buttonLocY&& py < buttonLocY + buttonHeight){
				onYes.Invoke();
			}
		}
		if(px > boxLoc + butW + 2 * defMargin && px < boxLoc + butW + 2 * defMargin +  (widthPerc * Screen.width - 3  * defMargin)/2){
			if(py > buttonLocY && py < buttonHeight + buttonLocY){
				onNo.Invoke();
			}
		}
	}
	
	public override void addRendererAction (string name, ActionClickHandler handler, bool enabled)
	{
	}
}
