/*
 * Renders the owned-cars screen as an immediate-mode GUI page: two cars per page with a paging
 * control, a bottom box for the selected car with details and sell buttons, and a separate details
 * view. initForShowing must run before any render or press handling, because it builds the button
 * objects, the car list, the two-slot currentItems window and the paging control. The paging
 * control calls back into onPageChanged, which refills that window. Clicks reach the rows through
 * GUI.Button in renderCar, and through handleExternalPress, which repeats the same rectangles in
 * checkRenderedCarPressed. Selling opens a QuestionDialog, and a confirmed sale rebuilds the whole
 * screen through initForShowing.
 */
using System;
using UnityEngine;
using System.Collections;

public class CarsRenderer : GUIRendererObject ,PagingListener {
	/// <summary>
	/// Fraction of screen height; the constructor turns it into the pixel value topIntMargin.
	/// </summary>
	protected float topMargin = 0.24f;
	
	protected string titleLabel = "YOUR CARS:";
	
	
	/// <summary>
	/// Paging control rectangle as screen fractions: x and width of screen width, and pagingTop
	/// (also the title row height) of screen height.
	/// </summary>
	protected float pagingXLocation = 0.66f;
	
	protected float pagingWidth =0.33f;
	
	protected float pagingTop =0.13f;
	
	protected PagingControl pagingControl;
	
	

	/// <summary>
	/// Pixel height of the title row, pagingTop * Screen.height; renderInternal doubles it when
	/// there are no cars, to fit the two-line message.
	/// </summary>
	protected int labelHeight;
	protected int topIntMargin;

	protected int leftMargin = 15;

	protected MultiResSkin multiResSkin;
	protected GUISkin currentSkin;
	
	protected GUISkin smallerLabelSkin;

	protected MenuScript menuScript;

	protected ArrayList playerCars;
	protected GameManagerScript gameManager;
	
	protected int currentPageIndex;
	/// <summary>
	/// List index of the car in slot 0 of currentItems; getNextItems and getPrevItems step from it.
	/// </summary>
	protected int currentItemIndex;
	
	/// <summary>
	/// Cars on the current page; slot 1 is null when the last page holds a single car, and the
	/// render and press checks skip null slots.
	/// </summary>
	protected EigCar[] currentItems;
	
	protected int pagesNumber;
	
	protected ButtonHandled returnButton;
	protected ButtonHandled backToShopButton;
	protected ButtonHandled detailsButton;
	
	protected float ttMarg;
	
	protected float buttonWidth;
	protected float buttonWidth2;
	protected float buttonHeight;
	
	/// <summary>
	/// Divisor for buttonWidth; it divides the same space as buttonsNum2. With width 1280 and
	/// margin 15: (1280 - 67.5) / 3.5 ≈ 346 for buttonWidth, and / 3 ≈ 404 for buttonWidth2.
	/// </summary>
	protected float buttonsNum =3.5f;
	protected float buttonsNum2 =3f;
	protected float defMargin =15f;
	
	protected float nameH;
	/// <summary>
	/// Set as fractions here and scaled to pixels once in the constructor.
	/// </summary>
	protected float nameWidth =0.4f;
	protected float priceWidth =0.1f;

	protected float halfH;
	protected float buttonBuyWidth;
	
	protected MultiResSkin pagingSkin;
	
	protected EigCar currentCar;
	
	protected ShopState currentState;

	protected QuestionDialog prizeQ;
	protected ButtonHandled sellButton;

	/// <summary>
	/// Fraction of screen height, scaled to pixels in the constructor; on a 720 px screen the
	/// bottom box starts at 540.
	/// </summary>
	protected float bottomBoxLocY =0.75f;

	/// <summary>
	/// Price quoted in the sell dialog and later credited by sellCar, so the paid amount matches
	/// the quoted one.
	/// </summary>
	protected float potentialPrize;

	/// <summary>
	/// Shown in the bottom box; it stays at its last value while the game manager has no current
	/// car.
	/// </summary>
	protected string selectedCarName = string.Empty;

	//constructor

	public CarsRenderer(MultiResSkin pagingSkin,MultiResSkin multiSkin,MenuScript menuScript){




		this.menuScript = menuScript;

		topIntMargin = (int)(Screen.height * topMargin);

		labelHeight = (int)(Screen.height * pagingTop);

		buttonWidth = (Screen.width - (buttonsNum + 1f) * defMargin) / buttonsNum;
		buttonWidth2 = (Screen.width - (buttonsNum + 1f) * defMargin) / buttonsNum2;
		// Height below the top margin split into 5.5 rows. On a 720 px screen topIntMargin is 172
		// and buttonHeight is 548 / 5.5 ≈ 99.6.
		buttonHeight = (Screen.height - topIntMargin) / 5.5f;

		nameWidth *= Screen.width;
		priceWidth *= Screen.width;

		// Row content height without a margin above and below, e.g. 99.6 - 30 = 69.6; it is used
		// as the name and button height in each car row.
		nameH = buttonHeight - defMargin - defMargin;

		halfH = nameH / 2f;

		buttonBuyWidth = Screen.width - 5f * defMargin - nameWidth - priceWidth - nameH;

		// Top reference for the car list; rows begin at ttMarg + 2 * defMargin + nameH.
		ttMarg = topIntMargin + 0.7f * buttonHeight;

		multiResSkin = multiSkin;
		currentSkin = multiResSkin.getGUISkinForScreenWidth(Screen.width);
		smallerLabelSkin = menuScript.carsSmallerLabelsSkin.getGUISkinForScreenWidth(Screen.width);

		gameManager = menuScript.gameManager;



		this.pagingSkin = pagingSkin;

		bottomBoxLocY *= Screen.height;
	}

	//handling buttons
	public override void handleExternalPress (int posx, int posy){

		// The list view checks the return, sell and details buttons, the two car rows and the
		// paging control. The details view checks only its back button.
		if(currentState == ShopState.SHOW_ITEMS){
			//the pressed button is checked in abstract class
			checkPressedButton(returnButton,posx,posy);
			checkPressedButton(sellButton,posx,posy);
			checkPressedButton(detailsButton,posx,posy);

			checkCurrentCarsPressed(posx,posy);



			if(pagingControl != null){
				pagingControl.checkExternalPress(posx,posy);
			}

		}else{
			checkPressedButton(backToShopButton,posx,posy);


		}

		// The dialog gets the press in either state.
		if(prizeQ != null && !prizeQ.isHidden()){
			prizeQ.handleExternalPress(posx, posy);
		}
	}
	
	//initializing
	public override void initForShowing (){
		
		// Every call, including the one after a sale, returns to page 0 and to the list view.
		currentItemIndex = 0;
		currentPageIndex =0;
		
		currentState = ShopState.SHOW_ITEMS;

		ArrayList items = gameManager.getPlayerCars ();

		//adding back button


		backToShopButton = new ButtonHandled ("BACK TO CARS",new ActionClickHandler(handleBackToCars));
		detailsButton = new ButtonHandled ("DETAILS",new ActionClickHandler(showCurrentDetails));
		sellButton = new ButtonHandled ("SELL CAR",new ActionClickHandler(sellCurrentCar));
		//collecting playerCars

		playerCars = new ArrayList();
		for(int i=0;i<items.Count;i++){
			// Each entry from getPlayerCars is cast to GameObject and must carry an EigCar
			// component.
			playerCars.Add(((GameObject)items[i]).GetComponent<EigCar>());
		}


		currentItems = new EigCar[2];

		// Ceiling of Count / 2: 5 cars give 3 pages and 4 cars give 2.
		pagesNumber = playerCars.Count % 2 == 1  ? playerCars.Count / 2 +1 : playerCars.Count / 2;
		if(playerCars.Count == 0){
			pagesNumber = 0;
		}

		Debug.Log("Pages number: " + pagesNumber);

		// The x set here is overwritten each frame in renderInternal so the control slides with
		// currentX.
		pagingControl = new PagingControl (pagesNumber, new Rect(Screen.width *pagingXLocation,topIntMargin,Screen.width * pagingWidth ,pagingTop * Screen.height),pagingSkin);
		pagingControl.setPageChangeListener (this);

		// Fills the slots for page 0 directly.
		setFirstItems();



		updateSelectedName();


	}

	private void updateSelectedName(){
		GameObject currentCarObject = gameManager.getCurrentPlayerCar();
		
		if(currentCarObject != null){
			selectedCarName = currentCarObject.GetComponent<CarItem>().itemName;
		}
	}

	/// <summary>
	/// Handler for the details view's back button.
	/// </summary>
	private void handleBackToCars(){
		currentState = ShopState.SHOW_ITEMS;
		backToShop();
	}

	private void showCurrentDetails(){
		GameObject currentCarObject = gameManager.getCurrentPlayerCar();
		
		if(currentCarObject != null){
			EigCar car = currentCarObject.GetComponent<EigCar>();
			CarItem carItem = currentCarObject.GetComponent<CarItem>();
			
			showDetails(car,carItem);
		}
	}

	/// <summary>
	/// Acts on the game manager's current car, not on a car from the visible page.
	/// </summary>
	private void sellCurrentCar(){
		GameObject currentCarObject = gameManager.getCurrentPlayerCar();

		if(currentCarObject != null){
			CarItem carItem = currentCarObject.GetComponent<CarItem>();

			potentialPrize = gameManager.getPotentialPrize(carItem);


			prizeQ = new QuestionDialog(new ActionClickHandler(onSell),new ActionClickHandler(onNo)
			                            ,gameManager.infoBoxMultiResSkin,
			                            "THERE IS CUSTOMER WHO WILL PAY\n" + potentialPrize + " FOR YOUR CAR.\n\nDO YOU WANT TO SELL YOUR CAR?");


			// Hides this renderer while the dialog is open; both onSell and onNo call show() to
			// bring it back.
			hideTemporally();
			prizeQ.show();
		}
	}

	private void onSell(){
		// Looks the current car up again at confirmation time.
		GameObject currentCarObject = gameManager.getCurrentPlayerCar();
		
		if(currentCarObject != null){
			CarItem carItem = currentCarObject.GetComponent<CarItem>();
			
			sellCar(carItem);
		}

		prizeQ.hide();
		show();
	}

	/// <summary>
	/// Order matters: credit the quoted price, remove the car, persist, rebuild the displayed
	/// model, then rebuild the list so page count and slots no longer include the sold car.
	/// </summary>
	private void sellCar(CarItem item){

		gameManager.increaseMoney(potentialPrize);


		gameManager.removePlayerCarById(item.destPrefabId);

		gameManager.persistState();

		menuScript.destroyTablicaObject();
		menuScript.createTablicaIfNeeded();
		
		initForShowing();
	}

	private void onNo(){

		prizeQ.hide();
		show();
	}

	/// <summary>
	/// Recreates the displayed model and clears currentCar, which makes renderCurrentCarDetails
	/// return early until a car is chosen again.
	/// </summary>
	private void backToShop(){
		menuScript.destroyTablicaObject();
		menuScript.createTablicaIfNeeded();

		currentCar = null;
	}


	public override void renderInternal (){
		
		GUI.skin = currentSkin;

		// Doubled height leaves room for the two-line no-cars message.
		float paginHeight = pagesNumber == 0 ? labelHeight * 2 : labelHeight;
		
		

		if(currentState == ShopState.SHOW_ITEMS){

			renderLabelWithShadow(currentX + leftMargin + Screen.width / 40, topIntMargin, Screen.width,paginHeight,pagesNumber > 0 ? titleLabel : "YOU HAVE NO CARS YET. \nBUY SOME IN THE SHOP!!!");
			
			if(pagesNumber > 0){


				renderCurrentShopItems();

				pagingControl.setX(Screen.width *pagingXLocation + currentX);

				pagingControl.render();

				renderBottomBox();
			}

			renderBackButton();
		}else{

			renderBackToShopButton();
			renderCurrentCarDetails();

		}

		// Drawn last so the dialog sits over the rest of the screen.
		if(prizeQ != null && !prizeQ.isHidden()){
			prizeQ.render();
		}
	}

	public override void updateLocation (){
		base.updateLocation ();

		if(prizeQ != null){
			prizeQ.updateLocation();
		}
	}

	protected void renderCurrentCarDetails(){
		int textIndent = Screen.width / 40;

		float localY = topIntMargin;

		if(currentCar == null || currentCar.getCarItem() == null){
			return;
		}

		GUI.skin = menuScript.carsBigLabelSkin;
		renderLabelWithShadow(currentX + defMargin + textIndent, localY, Screen.width, 2 * nameH,currentCar.getCarItem().itemName);

		// Half of nameH; with nameH 69.6 and margin 15 on a 720 px screen the first line starts at
		// 720 - 174 - 90 = 456.
		float lineHeight = halfH;
		// Bottom-anchored stack of five lines, each lineHeight tall with one margin in between, plus a
		// margin under the last line.
		localY = (Screen.height - 5f * lineHeight - 6f * defMargin);
		GUI.skin = smallerLabelSkin;
		renderLabelWithShadow(currentX + defMargin + textIndent, localY, Screen.width, lineHeight,"ENGINE: " + (currentCar.getEngineItem() != null ? currentCar.getEngineItem().itemName :"REGULAR"));

		localY+= defMargin + lineHeight;
		renderLabelWithShadow(currentX + defMargin + textIndent, localY, Screen.width, lineHeight,"WHEELS: " +  (currentCar.getWheelItem() != null ? currentCar.getWheelItem().itemName : "REGULAR"));

		localY+= defMargin + lineHeight;
		renderLabelWithShadow(currentX + defMargin + textIndent, localY, Screen.width, lineHeight,"WEAPON: " + (currentCar.getWeaponItem() != null ? currentCar.getWeaponItem().itemName : "NONE"));

		localY+= defMargin + lineHeight;
		renderLabelWithShadow(currentX + defMargin + textIndent, localY, Screen.width, lineHeight,"TOP SPEED: " + currentCar.topSpeed + " mph");

		localY+= defMargin + lineHeight;
		renderLabelWithShadow(currentX + defMargin + textIndent, localY, Screen.width, lineHeight,"MAX WHEEL TURN: " + currentCar.maximumTurn);
	}

	//paging listener

	public void onPageChanged(int currentPage,int allPages){
		int nextIndex = 0;
		// No pages: both slots are cleared.
		if(allPages == 0){
			currentItems[0] = null;
			currentItems[1] = null;
		}else{

			if(currentPage == 0){
				setFirstItems();
			}else if(currentPage != currentPageIndex && currentPage == pagesNumber - 1){

				//if number of elements is odd, then take last page into consideration
				currentItemIndex =  playerCars.Count % 2 == 0 ? playerCars.Count - 2 : playerCars.Count - 1;
				currentItemIndex -= 2;
				currentItems = getNextItems(currentItemIndex,out nextIndex,playerCars);
				currentItemIndex = nextIndex;
				
				
			}else if(currentPage == currentPageIndex + 1){
				
				// One page forward: the pair after currentItemIndex.
				currentItems = getNextItems(currentItemIndex,out nextIndex,playerCars);
				currentItemIndex = nextIndex;
				
				
				
			}else if(currentPage == currentPageIndex - 1){
				
				// One page back: getPrevItems reads the two cars before currentItemIndex. From
				// index 4 it returns list[2] and list[3] with index 2.
				currentItems = getPrevItems (currentItemIndex,out nextIndex,playerCars);
				currentItemIndex = nextIndex;
			}

			
			
		}
		
		
		//remaining the last index
		currentPageIndex = currentPage;
	}

	protected void setFirstItems(){
		Debug.Log ("Set first called");
		if (pagesNumber > 0) {
			int newIndex = 0;

			// Starts at -2 because getNextItems adds 2, so it reads indices 0 and 1; the index is
			// then set to 0 explicitly.
			currentItemIndex = - 2;


			currentItems = getNextItems(currentItemIndex,out newIndex,playerCars);

			currentItemIndex = 0;

		}
	}

	/// <summary>
	/// Returns the pair starting at index+2. newIndex moves only when that first slot exists, so
	/// stepping past the end keeps the old index. A missing second car stays null.
	/// </summary>
	protected EigCar[] getNextItems(int index,out int newIndex,ArrayList list){
		Debug.Log("get next called: " + index);
		
		int curr = index;
		EigCar[] items = new EigCar[2];
		
		//default
		newIndex = curr;
		
		// Example: index 0 with 3 cars; curr 2 gives items[0] = list[2] and newIndex 2, and curr 3
		// is not below Count, so items[1] stays null.
		curr += 2;
		if(list.Count > curr ){
			items[0] = ((EigCar)(list[curr]));
			newIndex = curr;
		}
		
		
		curr += 1;
		if(list.Count > curr){
			items[1] = ((EigCar)(list[curr]));
		}
		
		return items;
		
	}
	
	/// <summary>
	/// Reads the two cars before index, in reverse order, and returns the lower index read. When
	/// index is 0 both slots are null and newIndex is 0.
	/// </summary>
	protected EigCar[] getPrevItems(int index,out int newIndex,ArrayList list){
		int curr = index;
		EigCar[] items = new EigCar[2];
		
		
		newIndex = 0;
		
		// Slot 1 is read first, so a pair keeps its list order across slots 0 and 1.
		curr -=1;
		if(curr >= 0){
			items[1] = ((EigCar)(list[curr]));
			newIndex = curr;
		}
		curr -=1;
		
		if(curr >= 0){
			items[0] = ((EigCar)(list[curr]));
			newIndex = curr;
		}
		
		return items;
	}

	protected void renderCurrentShopItems(){
		// Same starting y as checkCurrentCarsPressed; a layout change in one must be mirrored in
		// the other or the hit boxes drift.
		float localY = ttMarg + 2f * defMargin + nameH;
		
		if(currentItems[0] != null){
			renderCar(localY,currentItems[0]);
		}
		
		if(currentItems[1] != null){
			localY += buttonHeight;
			renderCar(localY,currentItems[1]);
		}
	}

	protected void checkCurrentCarsPressed(int posx,int posy){

		float posY = ttMarg + 2f * defMargin + nameH;

		if(currentItems[0] != null){
			checkRenderedCarPressed(posx,posy,posY,currentItems[0]);
		}
		
		if(currentItems[1] != null){
			posY += buttonHeight;
			checkRenderedCarPressed(posx,posy,posY,currentItems[1]);
		}
	}

	protected void renderCar(float yloc,EigCar car){

		
		// Row layout from the left: name label, DETAILS button, SELECT CAR button, each button
		// buttonWidth wide and nameH tall.
		float xOffset = defMargin;

		CarItem carItem = car.getCarItem();


		renderLabelWithShadow(currentX + xOffset + Screen.width / 40, yloc + defMargin, nameWidth, nameH,carItem.itemName);

		xOffset += defMargin + nameWidth;


		if(GUI.Button (new Rect(currentX + xOffset, yloc + defMargin,buttonWidth,nameH),"DETAILS")){
			showDetails(car,carItem);


		}
		xOffset += buttonWidth + defMargin;

		// SELECT CAR is greyed for the car that is already current; GUI.enabled is restored
		// afterwards so later controls draw enabled.
		GUI.enabled = gameManager.getCurrentCarId() != carItem.destPrefabId;


		if(GUI.Button (new Rect(currentX + xOffset, yloc + defMargin,buttonWidth,nameH),"SELECT CAR")){

			// Stores and persists the new id, refreshes the bottom-box name, then rebuilds the
			// displayed model for the new car.
			gameManager.setCurrentCarId(carItem.destPrefabId);
			gameManager.persistCurrentCarId();

			updateSelectedName();

			backToShop();
		}
		
		GUI.enabled = true;
		
	}

	protected void checkRenderedCarPressed(int posx,int posy,float yloc,EigCar car){

		float xOffset = defMargin;

		CarItem carItem = car.getCarItem();


				// Skips the name label width to reach the DETAILS button, matching the offsets in
				// renderCar.
				xOffset += defMargin + nameWidth;
		
				if(GameManagerScript.isPointInRect(posx,posy,new Rect(currentX + xOffset, yloc + defMargin,buttonWidth,nameH))){
					showDetails(car,carItem);
				}
				xOffset += buttonWidth + defMargin;


			// Mirrors the GUI.enabled rule in renderCar, so presses on the current car's SELECT
			// button do nothing.
			bool selectable = gameManager.getCurrentCarId() != carItem.destPrefabId;

				if(selectable && GameManagerScript.isPointInRect(posx,posy,new Rect(currentX + xOffset, yloc + defMargin,buttonWidth,nameH))){
					gameManager.setCurrentCarId(carItem.destPrefabId);
					gameManager.persistCurrentCarId();

					updateSelectedName();

					backToShop();
		}
	}

	private void showDetails(EigCar car,CarItem item){


		// Roughly four calls in ten ask the game manager for an advert.
		if(UnityEngine.Random.value < 0.4f){
			gameManager.showAdvertIfNeeded();
		}

		currentCar = car;
		currentState = ShopState.SHOW_DETAILS;

		GameObject desiredCar = null;
		
		// For a car other than the current one, the displayed model is replaced by an instance of
		// that car's prefab at the camera target, and the list car is passed to copyPartsFromCar
		// on the new instance. For the current car the existing model is kept.
		if(item.destPrefabId != gameManager.getCurrentCarId()){
			//get the id
			desiredCar = gameManager.getPlayerCarById(item.destPrefabId);
			if(desiredCar != null){//change tablica objet !!!
				
				menuScript.destroyTablicaObject();
				menuScript.tablicaObject = (GameObject)UnityEngine.Object.Instantiate(desiredCar,
				                                                                      menuScript.cameraTargetPosition.position,
				                                                                      menuScript.cameraTargetPosition.rotation);
				
				EigCar shownCar = menuScript.tablicaObject.GetComponent<EigCar>();
				shownCar.copyPartsFromCar(car);

				
			}
		}// else car is the current and should be displayed on RulCamera

	}

	//rendering buttons

	//buttons
	protected void renderBackButton(){
		// Bottom-right corner, buttonWidth2 wide; drawn only after addRendererAction has created
		// it.
		if(returnButton != null){
			
			float w = (int)buttonWidth2;
			returnButton.render((int)(currentX + Screen.width - w - defMargin),(int)(Screen.height - buttonHeight - defMargin),(int)w,(int)buttonHeight);
		}
	}
	
	protected void renderBackToShopButton(){
		if(backToShopButton != null){

			// Twice buttonWidth wide, anchored at the same bottom-right spot as the return button.
			float w = (int)(2 * buttonWidth);
			backToShopButton.render((int)(currentX + Screen.width - w - defMargin),(int)(Screen.height - buttonHeight - defMargin),(int)w,(int)buttonHeight);
		}
	}

	//render details and buttons

	protected void renderBottomBox(){
		// Box from bottomBoxLocY to the screen bottom; DETAILS sits at the left edge and SELL CAR
		// is centred, both acting on the current car.
		GUI.Box (new Rect (currentX, bottomBoxLocY, Screen.width, Screen.height - bottomBoxLocY),string.Empty);

		GUI.Label (new Rect(currentX + defMargin,bottomBoxLocY + defMargin,Screen.width,nameH),"SELECTED CAR: " + selectedCarName);



		if(detailsButton != null){



			detailsButton.render((int)(currentX + defMargin),(int)(Screen.height - buttonHeight - defMargin),(int)(buttonWidth2),(int)buttonHeight);

		}

		if(sellButton != null){
			
			
			
			sellButton.render((int)(currentX + (Screen.width - buttonWidth2)/2f),(int)(Screen.height - buttonHeight - defMargin),(int)(buttonWidth2),(int)buttonHeight);
			
		}


	}

	public override void addRendererAction (string name, ActionClickHandler handler, bool enabled){
		
		// Only the name "RETURN" creates a button; any other name is ignored.
		if(name.Equals("RETURN")){
			
			returnButton = new ButtonHandled(name,handler);
			
		}
		
	}




}
