/*
 * Runs the main menu scene. Start finds the GameManager object, builds the fixed menu screens as
 * GUIRendererObject instances, wires each button to a handler, and opens on either the news intro
 * or the main view. Only one screen is active at a time: replaceActiveRenderer hides the current
 * screen, keeps it as prevRenderer and shows the new one, and OnGUI and Update keep drawing and
 * moving both while they are not hidden. Input comes from mouse clicks on the main view, the
 * Escape key, and controller presses passed to handleButtonPressed. Purchases, import and export
 * show a waiting screen until the game manager's callback swaps in a result dialog.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements OUYAControllerHandler so controller button events reach handleButtonPressed and are
/// forwarded to whichever screen is active.
/// </summary>
public class MenuScript : MonoBehaviour,OUYAControllerHandler {

	public MultiResSkin optionsMultiResSkin;
	public MultiResSkin pagingSkin;
	public MultiResSkin carsSkin;
	public MultiResSkin carsSmallerLabelsSkin;
	public MultiResSkin carsRightAlignLabelsSkin;
	public MultiResSkin shopSkin;
	public MultiResSkin introInfoSkin;
	public GUISkin carsBigLabelSkin;
	/// <summary>
	/// Screens built once in Start and reused; productsRenderer is rebuilt on every visit and
	/// statsRenderer is created on first use.
	/// </summary>
	private OptionsRenderer optionsRenderer;
	private OptionsRenderer productsRenderer;
	private OptionsRenderer soundOptionsRenderer;
	private MainViewMenuRenderer mainViewRenderer;
	private CarsRenderer carsRenderer;
	private ShopRenderer shopRenderer;
	private ControlsRenderer controlsRenderer;
	private TuningRenderer tuningRenderer;
	private IntroInfo introInfo;
	private QuestionDialog newGameQuestionRender;
	private IntroInfo needToBuyCar;
	private IntroInfo needToBuyCarGeneric;
	private StatsDialog statsRenderer;
	private NoButtonMessage waitingRenderer;
	public Texture carsTXT;
	public Texture tuningTXT;
	public Texture shopTXT;
	public Texture goTXT;
	public Texture optionsTXT;
	public Texture iLikeTXT;
	public Texture carsStatsTXT;
	public Texture goldPrizeTXT;
	public Texture silverPrizeTXT;
	public Texture bronzePrizeTXT;
	public Texture addonTXT;
	private ClickableImage gameTitle;
	public Texture titleTXT;
	
	/// <summary>
	/// Screen being replaced. OnGUI still draws it until it reports hidden, so it stays visible
	/// while the new screen appears.
	/// </summary>
	private GUIRendererObject prevRenderer;
	private GUIRendererObject activeRenderer;
	/// <summary>
	/// Set by loadLevelWithLoading. While true, OnGUI draws only the loading label.
	/// </summary>
	private bool loading;

    public GUISkin newsBoxSkin;
    public string newsToShow;

	public GameManagerScript gameManager;
	/// <summary>
	/// Passed by reference to ShopRenderer in Start. initItemsToBuy clears and refills this same
	/// list, so the shop sees fresh contents without being rebuilt.
	/// </summary>
	private ArrayList itemsToBuy;
	
	private string addonURL="market://details?id=com.example.drawwars";
	
	/// <summary>
	/// tablicaPrefab is shown at cameraTargetPosition when the player owns no cars; tablicaObject
	/// holds whatever is currently shown there.
	/// </summary>
	public GameObject tablicaPrefab;
	public Transform cameraTargetPosition;
	public GameObject tablicaObject;
	
	public float titleWidth;
	public float titleHeight;
	public float titleSc;
	/// <summary>
	/// Fraction of the screen width used by the title image.
	/// </summary>
	private float titleWidthPercent=0.6f;
	public int newsBoxY=65;
	
	
	/// <summary>
	/// Clears input still held when the scene loads, so a press from the previous scene does not
	/// fire a menu action.
	/// </summary>
	private void Awake(){
		Input.ResetInputAxes();
	}
	
	// Use this for initialization
	void Start () {

		// GameObject.Find returns null when no object has this name, and every later step in Start
		// depends on this reference.
		gameManager=GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		
		gameManager.showAdvertIfNeeded();
		
		itemsToBuy=new ArrayList();
		// Example: on a 1280-pixel-wide screen titleWidth is 768; with a 512-pixel-wide texture,
		// titleSc is 1.5 (float division, because titleWidth is a float).
		titleWidth=(int)(titleWidthPercent*Screen.width);
		titleSc=titleWidth/titleTXT.width;
		
		// When an advert is showing, the title starts below the advert's margin. OnGUI skips
		// drawing the title in that case anyway.
		float topMarg=gameManager.hasAdvert?gameManager.advertTopMargin:0;

		// Centres the title horizontally: (1280 - 768) / 2 = 256 pixels from the left in the
		// example above.
		gameTitle=new ClickableImage(this.titleTXT, titleSc, (Screen.width-(int)titleWidth) / 2, (int)topMarg, null, true);
        titleHeight=gameTitle.getHeight();
		// Must follow the creation of itemsToBuy above. The list is filled here, before
		// ShopRenderer receives it.
		initItemsToBuy();
		
		// Arguments after the caption are columns, rows, then top, left and bottom margins as
		// fractions of the screen size.
		optionsRenderer=new OptionsRenderer(this.optionsMultiResSkin,"OPTIONS",2,4, 0.2f, 0.125f, 0.03f);
		controlsRenderer=new ControlsRenderer(gameManager,this.optionsMultiResSkin,"CONTROLS",1,5, 0.22f, 0.2f, 0.01f);
		soundOptionsRenderer=new OptionsRenderer(this.optionsMultiResSkin,"SOUND",1,3,0.25f, 0.125f, 0.03f);
		mainViewRenderer=new MainViewMenuRenderer(this.carsTXT,this.tuningTXT,this.shopTXT,this.goTXT, this.optionsTXT,this.iLikeTXT,this.addonTXT);
		carsRenderer=new CarsRenderer(this.pagingSkin,this.carsSkin,this);
		shopRenderer=new ShopRenderer(this.pagingSkin,this.shopSkin,this.itemsToBuy,this.gameManager,this);
		tuningRenderer=new TuningRenderer(this.pagingSkin,this.carsSkin,this);
		introInfo=new IntroInfo(this.introInfoSkin,newsToShow);

		newGameQuestionRender=new QuestionDialog(new ActionClickHandler(onNewGameConfirmed),
		                                         new ActionClickHandler(onReturnToGame),
		                                         	introInfoSkin,
		                                         	"ARE YOU SURE YOU WANT TO START A NEW GAME?");

        needToBuyCar = new IntroInfo(this.introInfoSkin, "BUY A CAR FIRST!\n\n\nYou don't have a car selected for race.\nBuy a car in the \"Shop\".\n\nNext tap \"GO\" button in menu to start the race.");
		needToBuyCar.addRendererAction("BACK",new ActionClickHandler(onReturnToGame),true);
		
		needToBuyCarGeneric = new IntroInfo(this.introInfoSkin, "BUY A CAR FIRST!\n\nBuy a car in the \"Shop\" first.\nThen you will be able to tune it and upgrade.");
		needToBuyCarGeneric.addRendererAction("BACK",new ActionClickHandler(onReturnToGame),true);
						
		waitingRenderer=new NoButtonMessage(this.introInfoSkin,"PLEASE WAIT...");
		
		// First screen is the news intro when the manager asks for it. Otherwise the main view
		// opens directly.
		if(!gameManager.needToShowNews ()){
			activeRenderer=mainViewRenderer;
		}else{
		    activeRenderer = introInfo;
        }
		
		activeRenderer.show();
		
		// Buttons are added only after all screens exist, because the handlers switch between
		// them.
		addMainViewActions();
		addOptionsActions();
		addControlsActions();
		addShopActions();
		addSoundOptions();
		
		createTablicaIfNeeded();
		
		gameManager.playMenuMusic();
		
		gameManager.initInAppPurchases();
		gameManager.connectTapjoyAndOpenFeint();

		
		checkTapjoyMoney();
		

	}
	
	/// <summary>
	/// Builds a new question dialog on each call. Yes leads to the money product list; No returns
	/// to the shop, which also refreshes the items for sale.
	/// </summary>
	public void handleBuyWithNoMoney(){
			String message="YOU DON'T HAVE ENOUGH MONEY, BUT\n";
			message+="YOU CAN PURCHASE SOME MORE MONEY\nDO YOU WANT TO PURCHASE?";
			QuestionDialog moneyRunOut=new QuestionDialog(new ActionClickHandler(onPurchaseMoney),
						new ActionClickHandler(onReturnToShop),
						introInfoSkin,message);
			replaceActiveRenderer(moneyRunOut);
	}
	
	/// <summary>
	/// Does nothing while an object is already displayed. With zero cars it shows tablicaPrefab;
	/// otherwise it clones the current player car and copies the source car's parts onto the
	/// clone's EigCar.
	/// </summary>
	public void createTablicaIfNeeded(){
	if(tablicaObject==null){
			if(gameManager.getPlayerCarsNumber()==0){
				tablicaObject=(GameObject) Instantiate(tablicaPrefab,cameraTargetPosition.position,cameraTargetPosition.rotation);
			}else{
				Debug.Log("Instantiating car!!!");
				tablicaObject=(GameObject) Instantiate(gameManager.getCurrentPlayerCar(),cameraTargetPosition.position,cameraTargetPosition.rotation);
				EigCar displayedCar=tablicaObject.GetComponent<EigCar>();
				displayedCar.copyPartsFromCar(gameManager.getCurrentPlayerCar().GetComponent<EigCar>());
				
			}
		}
	}
	
	
	/// <summary>
	/// Destroy is deferred to the end of the frame, so the explicit null is what lets a
	/// destroy-then-create pair in the same call build a new object.
	/// </summary>
	public void destroyTablicaObject(){
		if(tablicaObject!=null){
			Destroy(tablicaObject);
			tablicaObject=null;
		}
	}
	
	/// <summary>
	/// Rebuilds the shop list in place. A car is offered when its prefab has a CarItem, the player
	/// owns no car with its destPrefabId, and its id is below 100. A part is offered when its
	/// prefab has a PartItem that the player does not own. A null prefab array adds nothing.
	/// </summary>
	private void initItemsToBuy(){
		Debug.Log("INIT ITEMS CALLED");
		itemsToBuy.Clear();
		if(gameManager.carsPrefabs!=null){
			for(int i=0; i<gameManager.carsPrefabs.Length; i++){
				CarItem ci=gameManager.carsPrefabs[i].GetComponent<CarItem>();
				if(ci!=null&&gameManager.getPlayerCarById(ci.destPrefabId)==null&&ci.id<100){
					itemsToBuy.Add(ci);
				}
			}
		}
		
		if(gameManager.partsPrefabs!=null){
			for(int i=0; i<gameManager.partsPrefabs.Length; i++){
				Debug.Log("Checking item to add...");
				PartItem pi=gameManager.partsPrefabs[i].GetComponent<PartItem>();
				if(pi!=null&&gameManager.getPlayerPartById(pi.id)==null){
					itemsToBuy.Add(pi);
				}
			}
		}
	}

	
	void OnGUI(){
		// Global draw order for this script's GUI relative to other OnGUI scripts.
		GUI.depth=1;

        if (loading) {
            gameManager.renderLoadingLabel();
            return;
        }
		
		if (gameTitle != null&&!gameManager.hasAdvert)
		{
			gameTitle.render();
		}


		
		if(activeRenderer!=null){
			// The previous screen is drawn first so the active one paints over it. It is skipped
			// when it is the active screen, which happens when a screen replaces itself.
			if(prevRenderer!=null&&prevRenderer!=activeRenderer&&!prevRenderer.isHidden()){
				prevRenderer.render();
			}
				
			if(!activeRenderer.isHidden()){
				activeRenderer.render();
			}
		}
		
	}
	
	private void exitGame(){
		Application.Quit();
	}



	
	/// <summary>
	/// Escape on the main view quits the application. On any other screen, including dialogs, it
	/// goes straight back to the main view.
	/// </summary>
	private void checkBack(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(activeRenderer==mainViewRenderer){
					exitGame();
			}else{
				onReturnToGame();	
			}
		}		
	}
	
	/// <summary>
	/// The flag is set before the load call so OnGUI switches to the loading label for the frames
	/// remaining in this scene.
	/// </summary>
	public void loadLevelWithLoading(int levelIndex){
	    loading = true;
        Application.LoadLevel(levelIndex);
	}
	
	/// <summary>
	/// After the manager resets the game, the displayed car is destroyed and rebuilt so it matches
	/// the new state. The destroy must come first, or createTablicaIfNeeded would keep the old
	/// object.
	/// </summary>
	private void onNewGameConfirmed(){
		gameManager.initNewGame();
		destroyTablicaObject();
		createTablicaIfNeeded();
		onReturnToGame ();
	}
	
	private void addOptionsActions(){

		// Seven buttons fill the 2 by 4 grid set up in Start.
		optionsRenderer.addRendererAction("NEW GAME", new ActionClickHandler(onNewGame),true);
		optionsRenderer.addRendererAction("PROFILE", new ActionClickHandler(onProfileShow),true);
		optionsRenderer.addRendererAction("SOUND/MUSIC", new ActionClickHandler(onShowSoundMenu),true);
		optionsRenderer.addRendererAction("CONTROLS", new ActionClickHandler(onShowControls),true);
		optionsRenderer.addRendererAction("EXPORT", new ActionClickHandler(exportData),true);
		optionsRenderer.addRendererAction("IMPORT", new ActionClickHandler(importData),true);
		optionsRenderer.addRendererAction("RETURN TO GAME", new ActionClickHandler(onReturnToGame),true);

	}
	
	/// <summary>
	/// The code entered goes to onMakeImport; cancelling returns to the main view.
	/// </summary>
	private void importData(){
		TextInputDialog importDialog=new TextInputDialog(new DataExportHandler(onMakeImport),new ActionClickHandler(onReturnToGame),
		                                                 gameManager.optionsMultiResSkin,"Enter code to import game state:");
		replaceActiveRenderer(importDialog);
	}
	
	/// <summary>
	/// The waiting screen stays up until the manager calls onImportDone with the result.
	/// </summary>
	private void onMakeImport(string code){
		gameManager.performDataImport(code,new DataExportHandler(onImportDone));
		showPurchaseWait();
	}
	
	/// <summary>
	/// The manager reports a failed request with the string "error". A code that arrives but does
	/// not load gives the same message. Only a successful load rebuilds the displayed car.
	/// </summary>
	private void onImportDone(string code){
		string result=String.Empty;
		if(code!="error"){
			if(gameManager.loadStateFromString(code)){
				destroyTablicaObject();
				createTablicaIfNeeded();
				result="Game state imported successfully!";
			}else{
				result="There are problems importing data.\nCheck if the code is correct and if network connection is fine";
			}
		}else{
			result="There are problems importing data.\nCheck if the code is correct and if network connection is fine";
		}
		IntroInfo inf=new IntroInfo(gameManager.optionsMultiResSkin,result,"BACK TO GAME",new ActionClickHandler(onReturnToGame));
		replaceActiveRenderer(inf);
	}
	
	private void exportData(){
		gameManager.performDataExport(new DataExportHandler(onExportDone));
		showPurchaseWait();
	}
	
	/// <summary>
	/// The export code is placed at the end of the message so the player can copy it down.
	/// </summary>
	private void onExportDone(string code){
		IntroInfo inf=new IntroInfo(gameManager.optionsMultiResSkin,
		"Data export successful!\n\nUse this code\nto import game state:\n\n"+code,"BACK TO GAME",new ActionClickHandler(onReturnToGame));
		replaceActiveRenderer(inf);
	}

	private void onShowSoundMenu(){
		replaceActiveRenderer(soundOptionsRenderer);
	}
	
	/// <summary>
	/// Each label names the action a press would take, so a currently enabled sound shows "TURN
	/// SOUND OFF". Indexes 0 and 1 in the switch handlers refer to these first two buttons.
	/// </summary>
	private void addSoundOptions(){
		soundOptionsRenderer.addRendererAction("TURN SOUND "+(gameManager.shouldMusicSound ()?"OFF":"ON"),
		                                       new ActionClickHandler(onSwitchSound),true);
		soundOptionsRenderer.addRendererAction("TURN MUSIC "+(gameManager.shouldMusicPlay ()?"OFF":"ON"),
		                                       new ActionClickHandler(onSwitchMusic),true);
		soundOptionsRenderer.addRendererAction("BACK",new ActionClickHandler(onShowOptions),true);
	}
	
	/// <summary>
	/// Flips the sound setting, then re-reads it to relabel button 0, so the label follows the
	/// stored state.
	/// </summary>
	private void onSwitchSound(){
		if(gameManager.shouldMusicSound ()){
			gameManager.setPlayingSound(false);
		}else{
			gameManager.setPlayingSound(true);
		}
		
		soundOptionsRenderer.setButtonLabel(0,"TURN SOUND "+(gameManager.shouldMusicSound ()?"OFF":"ON"));


		
	}
	
	private void onSwitchMusic(){
		if(gameManager.shouldMusicPlay ()){
			gameManager.setPlayingMusic(false);
		}else{
			gameManager.setPlayingMusic(true);
		}
		
		soundOptionsRenderer.setButtonLabel(1,"TURN MUSIC "+(gameManager.shouldMusicPlay ()?"OFF":"ON"));

		
	}
	
	/// <summary>
	/// Plays this object's AudioSource only when it exists and sound is enabled.
	/// </summary>
	private void playHornSound(){
		if(audio!=null&&gameManager.shouldMusicSound ()){
			audio.Play();		
		}
	}
	
	private void addMainViewActions(){
        mainViewRenderer.addRendererAction("CARS",new ActionClickHandler(onCarsClicked),true);
        mainViewRenderer.addRendererAction("TUNING", new ActionClickHandler(onTuningClicked),true);
        mainViewRenderer.addRendererAction("SHOP",new ActionClickHandler(onShopClicked),true);
        mainViewRenderer.addRendererAction("GO",new ActionClickHandler(onGoClicked),true);
        mainViewRenderer.addRendererAction("OPTIONS",new ActionClickHandler(onOptions),true);
        mainViewRenderer.addRendererAction("I LIKE",new ActionClickHandler(onILike),true);
        mainViewRenderer.addRendererAction("ADDON",new ActionClickHandler(onAddon),true);
        // The intro screen's single button is wired here as well; it leads to onIntroConfirmed.
        introInfo.addRendererAction("OK let's start the game!", new ActionClickHandler(onIntroConfirmed),true);
	}

	private void onILike(){
		playHornSound();
		Application.OpenURL("http://www.facebook.com/plugins/like.php?href=http%3A%2F%2Fwww.facebook.com%2Fpages%2FPaper-Cars%2F000000000000000%3Fsk%3Dwall&amp"); 
	}

	private void onAddon(){
			playHornSound();
			Application.OpenURL(addonURL); 
	}
	
	/// <summary>
	/// Switches to the main view without calling initForShowing, unlike replaceActiveRenderer.
	/// </summary>
	private void onIntroConfirmed(){
		gameManager.connectToOpenFeint();
		gameManager.showGameNews=false;
		
		if(activeRenderer!=null){
			activeRenderer.hide();
			prevRenderer=activeRenderer;
			activeRenderer=mainViewRenderer;
			activeRenderer.show();
		}
	}

	/// <summary>
	/// Same switch as replaceActiveRenderer but without initForShowing, so the controls screen
	/// keeps its current state.
	/// </summary>
	private void onShowControls(){
		
		if(activeRenderer!=null){
			activeRenderer.hide();
		}
		prevRenderer=activeRenderer;
		activeRenderer=controlsRenderer;
		activeRenderer.show();
	}
	
	/// <summary>
	/// Saves sensitivity before leaving, so adjustments made on the controls screen are kept.
	/// </summary>
	private void onReturnFromControls(){
		gameManager.persistCurrentControlSensitivity();
		onShowOptions();
	}
	
	private void onShowOptions(){
		
		if(activeRenderer!=null){
			activeRenderer.hide();
		}
		prevRenderer=activeRenderer;
		activeRenderer=optionsRenderer;
		activeRenderer.show();
	}
	
	/// <summary>
	/// The button for the steering method currently in use is added disabled. Example: with ARROWS
	/// selected, ARROWS is greyed out and the other three are enabled.
	/// </summary>
	private void addControlsActions(){
		SteeringMethod currentMethod=gameManager.getSteeringMethod();
		controlsRenderer.addRendererAction("BACK", new ActionClickHandler(onReturnFromControls),true);
		controlsRenderer.addRendererAction("ARROWS",new ActionClickHandler(onArrowsControl),!(currentMethod==SteeringMethod.ARROWS));
		controlsRenderer.addRendererAction("STEERING WHEEL",new ActionClickHandler(onSteeringWheelControl),!(currentMethod==SteeringMethod.STEERING_WHEEL));
		controlsRenderer.addRendererAction("G-SENSOR FOR TURNING",new ActionClickHandler(onGSensorControl),!(currentMethod==SteeringMethod.GSENSOR));

		controlsRenderer.addRendererAction("TILT!",new ActionClickHandler(onTiltControl),!(currentMethod==SteeringMethod.TILT));

	}
	
	/// <summary>
	/// Each steering handler saves the sensitivity, switches the method, persists it, and then asks
	/// the controls screen to refresh which button is disabled.
	/// </summary>
	private void onGSensorControl(){
		gameManager.persistCurrentControlSensitivity();
		gameManager.setSteeringMethod(SteeringMethod.GSENSOR);
		gameManager.persistCurrentControl();
		controlsRenderer.updateEnableState();
	}
	
	private void onTiltControl(){
		gameManager.persistCurrentControlSensitivity();
		gameManager.setSteeringMethod(SteeringMethod.TILT);
		gameManager.persistCurrentControl();
		controlsRenderer.updateEnableState();
	}
	
	private void onSteeringWheelControl(){
		gameManager.persistCurrentControlSensitivity();
		gameManager.setSteeringMethod(SteeringMethod.STEERING_WHEEL);
		gameManager.persistCurrentControl();
		controlsRenderer.updateEnableState();
	}
	
	private void onArrowsControl(){
		gameManager.persistCurrentControlSensitivity();
		gameManager.setSteeringMethod(SteeringMethod.ARROWS);
		gameManager.persistCurrentControl();
		controlsRenderer.updateEnableState();
	}
	
	private void addShopActions(){
	
		// The shop, cars and tuning screens all return to the main view through onReturnToGame.
		shopRenderer.addRendererAction("RETURN TO GAME", new ActionClickHandler(onReturnToGame),true);
		shopRenderer.addRendererAction("PURCHASE MONEY", new ActionClickHandler(onPurchaseMoney),true);
					shopRenderer.addRendererAction("FULL VERSION", new ActionClickHandler(onFullVersion),true);
		
		carsRenderer.addRendererAction("RETURN",new ActionClickHandler(onReturnToGame),true);
		tuningRenderer.addRendererAction("RETURN",new ActionClickHandler(onReturnToGame),true);
	}
	
	private void onFullVersion(){
		playHornSound();
		Application.OpenURL("market://details?id=com.example.carsandgunsvip");
	}
	
	/// <summary>
	/// Rebuilt on each call. With exactly three product names the grid gets 5 rows and one button
	/// per product (indexes 0 to 2). Otherwise it gets 3 rows, a placeholder button and BACK.
	/// </summary>
	private void onPurchaseMoney(){
		String[] prodNames=gameManager.getProductsNames();
		int rows=3;
		if(prodNames!=null&&prodNames.Length==3){
			Debug.Log("HAS DOWNLOAED PRODUCTS NAMES: "+prodNames.Length);
			rows=5;
		}else{
			Debug.Log("No products downloaded...");
		}
		productsRenderer=new OptionsRenderer(this.optionsMultiResSkin,
		                                     "CHOOSE AMOUNT",1,
		                                     rows,
		                                     0.25f, 0.125f, 0.03f);

		if(prodNames!=null&&prodNames.Length==3){
			productsRenderer.addRendererAction(prodNames[0],new ActionClickHandler(onFirstProductPurchased),true);
			productsRenderer.addRendererAction(prodNames[1],new ActionClickHandler(onSecondProductPurchased),true);
			productsRenderer.addRendererAction(prodNames[2],new ActionClickHandler(onThirdProductPurchased),true);
		}else{
			productsRenderer.addRendererAction("WAITING FOR IAPS, RETURN LATER",new ActionClickHandler(onReturnToShop),true);
		}	
		productsRenderer.addRendererAction("BACK", new ActionClickHandler(onReturnToShop),true);

		replaceActiveRenderer(productsRenderer);
	}
	
						
			/// <summary>
			/// Coroutine: waits timeout seconds, then adds the amount and saves the money total.
			/// </summary>
			protected IEnumerator scheduledMoneyIncrease(float timeout, int amount){
				yield return new WaitForSeconds(timeout);
				gameManager.increaseMoney(amount);
				gameManager.persistMoney();
				
		}
	
	/// <summary>
	/// Chooses between two store pages depending on whether the manager has an interstitial advert.
	/// </summary>
	protected string getRateLink(){
		string res=String.Empty;
		if(gameManager.hasIntersistialAdvert){
			res="market://details?id=com.example.carsandguns";
		}else{
			res="market://details?id=com.example.carsandgunsvip";			
		}
		
		return res;
	}
			
	/// <summary>
	/// Opens the offers, then after one second replaces the screen with a thank-you dialog.
	/// </summary>
	private void onTapjoyOffer(){	
		gameManager.showTapjoyOffers();		
		StartCoroutine(scheduledShowTapjoyDialog(1f));
	}
	
	private IEnumerator scheduledShowTapjoyDialog(float delay){
		yield return new WaitForSeconds(delay);
		IntroInfo thanksDialog=new IntroInfo(this.introInfoSkin,
			"Thanks!\nIf you completed one of the offers,\nyour money will be increased!","BACK TO SHOP",new ActionClickHandler(onReturnFromTapjoy));
		replaceActiveRenderer(thanksDialog);		
	}
	
	/// <summary>
	/// Asks for the point balance again before going back to the shop.
	/// </summary>
	private void onReturnFromTapjoy(){
		checkTapjoyMoney();
		onReturnToShop();
	}
	
	private void checkTapjoyMoney(){
		gameManager.getTapPoints();
	}
	
	/// <summary>
	/// Refreshes the item list first so items bought in the meantime drop out of the shop.
	/// </summary>
	private void onReturnToShop(){
		initItemsToBuy();
		replaceActiveRenderer(shopRenderer);
	}
	
	private void showPurchaseWait(){
		replaceActiveRenderer(waitingRenderer);
	}
	
	/// <summary>
	/// The waiting screen is shown before the purchase starts, so the success or failure callback
	/// replaces it with its result.
	/// </summary>
	private void onFirstProductPurchased(){
		showPurchaseWait();
		gameManager.purchaseProduct(0,new ActionClickHandler(onPurchaseSuccess),new ActionClickHandler(onPurchaseFailure));
	}
	
	private void onSecondProductPurchased(){
		showPurchaseWait();
		gameManager.purchaseProduct(1,new ActionClickHandler(onPurchaseSuccess),new ActionClickHandler(onPurchaseFailure));
	}
	
	private void onThirdProductPurchased(){
		showPurchaseWait();
		gameManager.purchaseProduct(2,new ActionClickHandler(onPurchaseSuccess),new ActionClickHandler(onPurchaseFailure));
	}
	
	/// <summary>
	/// The money total is read when the dialog is built, that is, after the purchase callback.
	/// </summary>
	private void onPurchaseSuccess(){
		IntroInfo inf=new IntroInfo(this.introInfoSkin,
		"Your purchased is successful, your money increased! \n\nNow you have "+
		gameManager.getCurrentMoney ()+" Cars And Guns Dollars!","BACK TO SHOP",new ActionClickHandler(onReturnToShop));
		replaceActiveRenderer(inf);
	}
	
	private void onPurchaseFailure(){
		IntroInfo inf=new IntroInfo(this.introInfoSkin,
		"Sorry, your purchase failed, try once more later.","BACK TO SHOP",new ActionClickHandler(onReturnToShop));
		replaceActiveRenderer(inf);
	}
	
	/// <summary>
	/// The cars screen opens only when the car list is non-null and non-empty; otherwise the
	/// generic "buy a car" dialog appears.
	/// </summary>
	private void onCarsClicked(){
		playHornSound();
		if(gameManager.getPlayerCars()!=null&&gameManager.getPlayerCars().Count>0){
			replaceActiveRenderer(carsRenderer);
		}else{
			replaceActiveRenderer(needToBuyCarGeneric);
		}
	}
	
	private void onTuningClicked(){
		playHornSound();
		if(gameManager.getPlayerCars()!=null&&gameManager.getPlayerCars().Count>0){
			replaceActiveRenderer(tuningRenderer);
		}else{
			replaceActiveRenderer(needToBuyCarGeneric);
		}	
	}
	
	private void onShopClicked(){
		playHornSound();
		initItemsToBuy();
		replaceActiveRenderer(shopRenderer);
		checkTapjoyMoney();
		gameManager.cacheInterstitialIfNeeded();
	}
	
	private void onGoClicked(){
		playHornSound();
		// A current car id of -1 means no car is selected, so the race cannot start.
		if(gameManager.getCurrentCarId()!=-1){
			renderMapMenu();
		}else{
			replaceActiveRenderer(this.needToBuyCar);
		}
	}
	
	private void renderMapMenu(){
		loadLevelWithLoading(gameManager.getMapMenuLevelId());
	}
	
	private void onOptions(){
		playHornSound();
		replaceActiveRenderer(this.optionsRenderer);
	}
	
	/// <summary>
	/// initForShowing runs before the old screen is hidden. If newRenderer is already active,
	/// prevRenderer becomes the same object, and OnGUI then draws it only once.
	/// </summary>
	private void replaceActiveRenderer(GUIRendererObject newRenderer){
		newRenderer.initForShowing();
		if(activeRenderer!=null){
			activeRenderer.hide();
		}
		prevRenderer=activeRenderer;
		activeRenderer=newRenderer;
		activeRenderer.show();
	}

	private void onNewGame(){
			this.replaceActiveRenderer(this.newGameQuestionRender);
	}
		
	/// <summary>
	/// Common back target for most dialogs and screens in this menu.
	/// </summary>
	private void onReturnToGame(){
		gameManager.cacheInterstitialIfNeeded();
		this.replaceActiveRenderer(this.mainViewRenderer);
	}
	
	/// <summary>
	/// Created once and reused. initForShowing is called here and again inside
	/// replaceActiveRenderer.
	/// </summary>
	private void onProfileShow(){
		if(statsRenderer==null){
			statsRenderer=new StatsDialog("BACK",new ActionClickHandler(onShowOptions),
					introInfoSkin,"STATS:",this);		
		}
		statsRenderer.initForShowing();
		replaceActiveRenderer(statsRenderer);
	}
	
	
	// Update is called once per frame
	void Update () {
		
		// Both screens are updated so the outgoing one keeps moving until it is hidden.
		if(prevRenderer!=null){
			prevRenderer.updateLocation();
		}
		
		if(activeRenderer!=null){
			activeRenderer.updateLocation();
		}
		
		// Mouse y counts from the bottom and GUI y from the top, so it is flipped: on a
		// 720-pixel-high screen, a mouse y of 700 becomes 20.
		if(Input.GetMouseButtonDown(0)&&activeRenderer==mainViewRenderer&&!activeRenderer.isHidden()){
			mainViewRenderer.handleExternalPress((int)Input.mousePosition.x,(int)(Screen.height-Input.mousePosition.y));
		}

		checkBack();
	}
    
    /// <summary>
    /// Required by OUYAControllerHandler; cursor side events are ignored here.
    /// </summary>
    public void onCursorAchievedSide(CursorAchievedSide side) {
        
    }
	
	/// <summary>
	/// pressData holds the x position, the y position and the key code, in that order. Only the O
	/// button is forwarded, and only to an active screen that is not hidden.
	/// </summary>
	public void handleButtonPressed(int [] pressData){
		Debug.Log ("Has controller click!");
		int px=pressData[0];
		int py=pressData[1];
		OuyaSDK.KeyEnum pressedKey=((OuyaSDK.KeyEnum)(pressData[2]));
		if(pressedKey==OuyaSDK.KeyEnum.BUTTON_O){
			if(activeRenderer!=null&&!activeRenderer.isHidden()){
					activeRenderer.handleExternalPress(px,py);
			}
		}
	}

}

/// <summary>
/// Shows a box with a message and no buttons. All sizes are fixed in the constructor from the
/// screen size at that moment.
/// </summary>
public class NoButtonMessage:GUIRendererObject {
	protected float buttonLocY;
	protected float boxHeight;
	protected float labelHeight;
	protected float topMargin=0.24f;
	protected float widthPerc=0.8f;
	protected float defMargin=3;
	protected GUISkin currentSkin;
	protected string message;
	protected float buttonHeight;
	
	protected float buttonWidthPerc=0.5f;
	protected float buttonHeightPerc=0.12f;
	protected float marginBot=0.03f;
	
	protected string buttonLabel;
	protected ActionClickHandler handlerOnConfirm;
	
	protected float buttonsRows=1;
	
	public NoButtonMessage(MultiResSkin multiResSkin, string messageText):base(multiResSkin){
		// Virtual call made inside the constructor, so an override runs before the subclass
		// constructor body and cannot rely on fields set there.
		buttonsRows=getButtonsRowsNumber();
		currentSkin=multiResSkin.getGUISkinForScreenWidth(Screen.width);
		buttonHeight=buttonHeightPerc*Screen.height;
		boxHeight=(1-topMargin)*Screen.height;
		// Example at 720 pixels high: boxHeight is 0.76 * 720 = 547.2, buttonHeight is 86.4, and
		// labelHeight is 547.2 - (86.4 + 3) = 457.8 for one row.
		labelHeight=boxHeight-buttonsRows*(buttonHeight+defMargin);	
		message=messageText;
		// Buttons sit above the bottom margin: 720 - 21.6 - 86.4 = 612 in the same example.
		buttonLocY=Screen.height-marginBot*Screen.height-buttonHeight;

	}
	
	protected virtual float getButtonsRowsNumber(){
		return 1;
	}
	
	public override void renderInternal(){
		
		// The box is 80% of the width and centred at 10% from the left, shifted by currentX.
		GUI.Box(new Rect(currentX+(Screen.width-widthPerc*Screen.width)/2,topMargin*Screen.height,widthPerc*Screen.width,boxHeight), string.Empty);
		GUI.Label(new Rect(currentX+(Screen.width-widthPerc*Screen.width)/2,topMargin*Screen.height, widthPerc*Screen.width,labelHeight), message);
	}
	
	void Start () {
        
    }
	
	void Update () {
	
	}
	
	/// <summary>
	/// Actions are ignored because this message has no buttons.
	/// </summary>
	public override void addRendererAction(string name, ActionClickHandler handler, bool enabled){}
}

/// <summary>
/// Shows a title caption above a grid of buttons. Each added action becomes one button in the grid.
/// </summary>
public class OptionsRenderer:GUIRendererObject{
	
		
	protected ButtonsGrid buttonsGrid;
	
	protected string titleCaption;
	protected int labelHeight;
	protected int topLabelCapt;
	
	protected float topMarginPercentage=0.25f;
	protected float marginLeftPercentage=0.125f;
	protected float marginBottomPercentage=0.03f;
	protected float optionsPercentHeight=0.125f;
	public OptionsRenderer(MultiResSkin multiResSkin,
	                       string caption,int cols,int rows, float topMargin, float leftMargin, float bottomMargin):base(multiResSkin){
		
		this.topMarginPercentage=topMargin;
		this.marginLeftPercentage=leftMargin;
		this.marginBottomPercentage=bottomMargin;
		titleCaption=caption;
		// Example at 720 pixels high with a 0.25 top margin: the caption starts at y 180 and is 90
		// pixels tall.
		topLabelCapt=(int)(topMarginPercentage*Screen.height);
		labelHeight=(int)(optionsPercentHeight*Screen.height);
		// The grid starts right below the caption, at topMargin + 0.125 of the screen height.
		buttonsGrid=new ButtonsGrid(cols,rows,marginLeftPercentage,topMarginPercentage+optionsPercentHeight,marginBottomPercentage);
	}
	
	/// <summary>
	/// Controller and main-view presses are passed to the grid's own hit test.
	/// </summary>
	public override void handleExternalPress(int posx, int posy){
		buttonsGrid.checkClickedExternally(posx,posy);
	}
	
	public override void renderInternal(){
		renderTitleCaption();
		// Keeps the grid aligned with this screen's current horizontal offset.
		buttonsGrid.setXOffset(currentX);
		buttonsGrid.render();
	}
	
	public void setButtonLabel(int index, string label){
	
		buttonsGrid.setButtonLabel(index,label);
	}
	
	private void renderTitleCaption(){
		// Sets the global GUI skin to this screen's skin before drawing the caption.
		GUI.skin=guiSkin;
		renderLabelWithShadow(currentX,topLabelCapt,Screen.width,labelHeight,titleCaption);
	}
	
	public override void addRendererAction(string name, ActionClickHandler handler, bool enabled){
		buttonsGrid.addButton(name,handler,enabled);
	}


}

/// <summary>
/// Pre-race dialog showing a message, a controls picture, and start and end buttons laid out in two
/// reserved rows.
/// </summary>
public class RaceStartInfo:IntroInfo {
		
		private ActionClickHandler onRaceStart;
		private ActionClickHandler onEnd;
		private ActionClickHandler onLeader;
		
		private string startLabel;
		private string endLabel;
		private string leaderboards;

		private Texture controlsTexture;
		private GameManagerScript gameManager;
		private ClickableImage image;
		
	public RaceStartInfo(ActionClickHandler onStart,
			       		ActionClickHandler onRaceEnd, 
		                 ActionClickHandler onLeaderboard,
		                   MultiResSkin multiResSkin, string messageText,
		                 GameManagerScript gameManagerScript,Texture controlsTxt)
			:base(multiResSkin,messageText){
		startLabel="START RACE!";
		endLabel="END RACE";
		leaderboards="CHECK ONLINE LEADERBOARD";
		
		onRaceStart=onStart;
		onEnd=onRaceEnd;
		onLeader=onLeaderboard;
		controlsTexture=controlsTxt;
		gameManager=gameManagerScript;
		// Replaces the base 3-pixel margin with 2% of the screen height. It is set after the base
		// constructor has already computed labelHeight.
		defMargin=0.02f*Screen.height;
	}

	protected override float getButtonsRowsNumber(){
		return 2;
	}
	
	public override void renderInternal(){
		float startX=currentX+(Screen.width-widthPerc*Screen.width)/2;
		// Two buttons share the box width with three margins. Example at 1280 x 720: (1024 - 3 *
		// 14.4) / 2 = 490.4 pixels each.
		float buttonWidth=(widthPerc*Screen.width-3*defMargin)/2;

		float imageWidth=widthPerc*Screen.width/2;
		// Keeps the texture's aspect ratio for an image half the box width.
		float imageHeight=(float)controlsTexture.height/controlsTexture.width*imageWidth;
				
		GUI.Box(new Rect(startX,topMargin*Screen.height,widthPerc*Screen.width,boxHeight), string.Empty);
		GUI.Label(new Rect(1.05f*startX,0.7f*topMargin*Screen.height,0.9f*imageWidth,labelHeight), message);

		GUI.DrawTexture(new Rect(startX+imageWidth,1.5f*topMargin*Screen.height,imageWidth,imageHeight), controlsTexture);
		
		// Greys out the start button when no car is selected. GUI.enabled is reset afterwards so
		// the end button stays active.
		GUI.enabled=(gameManager.getCurrentCarId()!=-1);
		if(GUI.Button(new Rect(startX+defMargin,buttonLocY,buttonWidth,buttonHeight), startLabel)){
			onRaceStart.Invoke();
		}
		GUI.enabled=true;

		if(GUI.Button(new Rect(startX+buttonWidth+2*defMargin,buttonLocY,(widthPerc*Screen.width-3*defMargin)/2,buttonHeight), endLabel)){
			onEnd.Invoke();
		}		
	}
	
		
	/// <summary>
	/// Repeats the button rectangles from renderInternal, so both must change together. Start fires
	/// only when a car is selected.
	/// </summary>
	public override void handleExternalPress(int px, int py){
		float startX=currentX+(Screen.width-widthPerc*Screen.width)/2;
		float buttonWidth=(widthPerc*Screen.width-3*defMargin)/2;
		
		bool carPresent=(gameManager.getCurrentCarId()!=-1);
		if(carPresent&&GameManagerScript.isPointInRect(px,py,new Rect(startX+defMargin,buttonLocY,buttonWidth,buttonHeight))){			
			onRaceStart.Invoke();
		}
		
		if(GameManagerScript.isPointInRect(px,py,new Rect(startX+buttonWidth+2*defMargin,buttonLocY,(widthPerc*Screen.width-3*defMargin)/2,buttonHeight))){
			onEnd.Invoke();
		}			
	}
	
	/// <summary>
	/// Buttons are fixed by the constructor, so added actions are ignored.
	/// </summary>
	public override void addRendererAction(string name, ActionClickHandler handler, bool enabled){}
	
	public void setStartButtonLabel(string label){
		startLabel=label;
	}
}
