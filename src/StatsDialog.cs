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
	
	public StatsDialog(string back,ActionClickHandler onBack,MultiResSkin mSki,string mess,MenuScript mscript):base(mSki,mess,"BACK",onBack){
		menuScript=mscript;
		
		
		
		gameManager=menuScript.gameManager;
		
		initForShowing();
		
	}
	
	/// <summary>
	/// Values are captured once when the dialog is prepared, so it shows a snapshot until it is
	/// initialised again. The fame value is also posted, truncated to an int.
	/// </summary>
	public override void initForShowing(){
		
		float fameVal=gameManager.getFameValue();
		titleLab="STATS\n("+gameManager.getTitleForFame(fameVal)+")";
		carsContent=new GUIContent(": "+gameManager.getPlayerCarsNumber(),menuScript.carsStatsTXT);
		goldContent=new GUIContent(": "+gameManager.getPrizesNumber(PrizeType.GOLD),menuScript.goldPrizeTXT);
		silverContent=new GUIContent(": "+gameManager.getPrizesNumber(PrizeType.SILVER),menuScript.silverPrizeTXT);
		bronzeContent=new GUIContent(": "+gameManager.getPrizesNumber(PrizeType.BRONZE),menuScript.bronzePrizeTXT);
		fameContent=new GUIContent("Fame: "+fameVal);
		moneyContent=new GUIContent("Money: "+gameManager.getCurrentMoney());
		gameManager.postFameValue((int)fameVal);
		
	}
	
	protected void onOnline(){
		gameManager.openDashboard();
	}
	
	
	protected override void renderContent(float xloc){
		
		float dfWidth=widthPerc*Screen.width;
		
		float y=topMargin*Screen.height;
		
		// The label height is split into four rows: the title, then three stat rows in each of two
		// columns.
		float cHeighth=labelHeight/4.0f;
		float ty=y+cHeighth;
		
		float hW=dfWidth/2.0f;
		
		
		GUI.Label(new Rect(xloc,y,dfWidth,cHeighth),titleLab);
		
		y=ty;
		GUI.Label(new Rect(xloc,y,hW,cHeighth),fameContent);
		y+=cHeighth;
		GUI.Label(new Rect(xloc,y,hW,cHeighth),moneyContent);
		y+=cHeighth;
		GUI.Label(new Rect(xloc,y,hW,cHeighth),carsContent);
	
		// The prize column starts back at the first stat row, shifted right by half the dialog
		// width.
		y=ty;
		xloc+=hW;
		GUI.Label(new Rect(xloc,y,hW,cHeighth),goldContent);
		y+=cHeighth;
		GUI.Label(new Rect(xloc,y,hW,cHeighth),silverContent);
		y+=cHeighth;
		GUI.Label(new Rect(xloc,y,hW,cHeighth),bronzeContent);
	
		
	}
}
