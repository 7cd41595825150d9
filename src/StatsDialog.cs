/*
 * Shows a player stats dialog on top of IntroInfo. initForShowing snapshots fame with its title,
 * money, car count and gold, silver and bronze prize counts into GUIContent fields, and posts the
 * fame value to the game manager. renderContent draws the title, then two columns of three rows
 * beneath it. The constructor calls initForShowing, so the contents exist before the first render,
 * and they stay unchanged until it is called again.
 */
using UnityEngine;

public class StatsDialog:IntroInfo{
	
	protected GUIContent goldContent;
	protected GUIContent silverContent;
	protected GUIContent bronzeContent;
	protected GUIContent carsContent;
	protected GUIContent fameContent;
	protected GUIContent moneyContent;
	
	
	protected MenuScript menuScript;
	protected GameManagerScript gameManager;
	
	protected string titleLab;
	
	public StatsDialog(string back,ActionClickHandler onBack,MultiResSkin multiResSkin,string messageText,MenuScript menuScript):base(multiResSkin,messageText,"BACK",onBack){
		this.menuScript=menuScript;
		
		
		
		gameManager=menuScript.gameManager;
		
		// This fills every GUIContent field, so renderContent never draws a null one.
		initForShowing();
		
	}
	
	public override void initForShowing(){
		
		float fameVal=gameManager.getFameValue();
		titleLab="STATS\n("+gameManager.getTitleForFame(fameVal)+")";
		carsContent=new GUIContent(": "+gameManager.getPlayerCarsNumber(),menuScript.carsStatsTXT);
		goldContent=new GUIContent(": "+gameManager.getPrizesNumber(PrizeType.GOLD),menuScript.goldPrizeTXT);
		silverContent=new GUIContent(": "+gameManager.getPrizesNumber(PrizeType.SILVER),menuScript.silverPrizeTXT);
		bronzeContent=new GUIContent(": "+gameManager.getPrizesNumber(PrizeType.BRONZE),menuScript.bronzePrizeTXT);
		fameContent=new GUIContent("Fame: "+fameVal);
		moneyContent=new GUIContent("Money: "+gameManager.getCurrentMoney());
		// Fame is truncated to an int when posted, while the label shows the float value.
		gameManager.postFameValue((int)fameVal);
		
	}
	
	protected void onOnline(){
		gameManager.openDashboard();
	}
	
	
	/// <summary>
	/// Each row is a quarter of labelHeight; with labelHeight 200, rows are 50 high. Both columns
	/// start one row below the title, and the right column is half the dialog width across.
	/// </summary>
	protected override void renderContent(float xloc){
		
		float dialogWidth=widthPerc*Screen.width;
		
		float y=topMargin*Screen.height;
		
		float rowHeight=labelHeight/4.0f;
		float firstRowY=y+rowHeight;
		
		float columnWidth=dialogWidth/2.0f;
		
		
		GUI.Label(new Rect(xloc,y,dialogWidth,rowHeight),titleLab);
		
		y=firstRowY;
		GUI.Label(new Rect(xloc,y,columnWidth,rowHeight),fameContent);
		y+=rowHeight;
		GUI.Label(new Rect(xloc,y,columnWidth,rowHeight),moneyContent);
		y+=rowHeight;
		GUI.Label(new Rect(xloc,y,columnWidth,rowHeight),carsContent);
	
		y=firstRowY;
		xloc+=columnWidth;
		GUI.Label(new Rect(xloc,y,columnWidth,rowHeight),goldContent);
		y+=rowHeight;
		GUI.Label(new Rect(xloc,y,columnWidth,rowHeight),silverContent);
		y+=rowHeight;
		GUI.Label(new Rect(xloc,y,columnWidth,rowHeight),bronzeContent);
	
		
	}
}
