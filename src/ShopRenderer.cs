/*
 * Draws a two-state shop screen with Unity's immediate-mode GUI and maps raw press coordinates
 * onto the same layout. In the list state it shows a three-category toolbar, a pager and two item
 * rows per page, each row with a price, a details button and a buy button. In the details state it
 * shows one item's stats and puts its prefab in the menu scene. initForShowing splits itemsToBuy
 * by category, counts the pages, creates the pager and resolves the skins, so it must run before
 * renderInternal or handleExternalPress. The pager reports page turns through onPageChanged, which
 * slides a two-item window (currentItemIndex, currentItems) over the current category's list. A
 * purchase takes the money, grants the car or part, persists the game state and, unless the item
 * is a mine, removes it from its list and returns to the first page.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShopRenderer : GUIRendererObject, PagingListener
{

	protected int labelHeight;
	/// <summary>
	/// Pixel y of the toolbar row, derived from the fractional topMargin in the constructor; the
	/// item box and details titles are placed relative to it.
	/// </summary>
	protected float topIntMargin;
	private float topMargin = 0.24f;
	
	private string titleLabel="YOUR CARS:";
	private string shopLabel="SHOP:";
	
	protected PagingControl pagingControl;
	
	private string[] boxModesTitles = {"CARS TO BUY","PARTS TO BUY","WEAPONS TO BUY"};
	
	private  MultiResSkin multiResSkin;
	
	/// <summary>
	/// With buttonsNum and defMargin, button width splits the screen into four buttons separated by
	/// five 15-pixel gaps.
	/// </summary>
	private float buttonsNum=4.0f;
	private float defMargin=15.0f;
	
	private GUISkin currentSkin;
	private GUISkin smallerLabelsCurrentSkin;
	private GUISkin rightAlignCurrentSkin;
	
	private ShopMode currentMode=ShopMode.BUY;
	
	private ShopStuffCategory currentStuff=ShopStuffCategory.CAR;
	
	protected float buttonWidth;
	protected float buttonHeight;
	
	protected float pagingHeight;
	private float pagingWidth=0.35f;
	
	private int itemsOnPage=2;
	
	protected ArrayList itemsToBuy;
	
	private int categoryToolbarInt=0;
	
	private int lastCategoryToolbarInt=0;
	
	/// <summary>
	/// One list per category, indexed by (int)ShopStuffCategory; it is rebuilt in initForShowing
	/// and shrunk by removeItem after purchases.
	/// </summary>
	private ArrayList[] shopItemsArrays;
	
	/// <summary>
	/// Pages per category, two items per page rounded up; removeItem keeps this in step with the
	/// list sizes.
	/// </summary>
	private int[] pagesOfCategoriesCounter=new int[3];
	
	
	/// <summary>
	/// List index of the first item on the shown page within the current category list; the
	/// next/prev helpers step it by two.
	/// </summary>
	private int currentItemIndex=0;
	
	
	private float nameWidth=0.6f;
	
	
	/// <summary>
	/// nameH is the usable height of one item row; halfH splits it for two-line labels.
	/// </summary>
	private float nameH;
	private float halfH;
	
	private float buttonBuyWidth;
	private float ttMarg;
	
	
	private float priceWidth=0.1f;
	
	private int currentPageIndex=0;
	
	/// <summary>
	/// The pair of items on the shown page; a null slot is skipped by both rendering and hit
	/// testing.
	/// </summary>
	private ShopItem[] currentItems=new ShopItem[2];
	
	private ButtonHandled returnButton;
	private ButtonHandled backToShopButton;
	private ButtonHandled getMoreMoneyButton;
	private ButtonHandled fullVersionButton;
	
	
	private GameManagerScript gameManager;

	
	private ShopState currentState;
	

	private MenuScript menuScript;
	
	private ShopItem currentShopItem;
	
	protected MultiResSkin pagingSkin;
	
	/// <summary>
	/// Layout is fixed from the screen size at construction, and nameWidth and priceWidth turn from
	/// fractions into pixels here. For 1280x720: topIntMargin=172.8,
	/// buttonWidth=(1280-75)/4=301.25, buttonHeight=547.2/5.5≈99.5, nameWidth=768 and
	/// priceWidth=128.
	/// </summary>
	public ShopRenderer(MultiResSkin pagingSkin,MultiResSkin multiSkin,ArrayList itemsToBuy,GameManagerScript gameManager,MenuScript menuScript){
		this.gameManager=gameManager;
		this.itemsToBuy=itemsToBuy;
		this.menuScript=menuScript;

		topIntMargin=topMargin*Screen.height;
		buttonWidth=(Screen.width-(buttonsNum+1)*defMargin)/buttonsNum;
		buttonHeight=(Screen.height-topIntMargin)/5.5f;
		
		nameWidth*=Screen.width;
		priceWidth*=Screen.width;
		this.pagingSkin=pagingSkin;
		multiResSkin=multiSkin;

	}
	
	/// <summary>
	/// Press positions go through the same rectangles that rendering uses. In the details state,
	/// only the back-to-shop button reacts.
	/// </summary>
	public override void handleExternalPress(int posx, int posy){
		if(currentState==ShopState.SHOW_ITEMS){
			checkPressedButton(returnButton,posx,posy);
			checkPressedButton(getMoreMoneyButton,posx,posy);
			checkPressedButton(fullVersionButton,posx,posy);
			checkPressedButton(returnButton,posx,posy);
			
			pagingControl.checkExternalPress(posx,posy);
			
			checkPressedCurrentItems(posx,posy);
			
			checkToolbarClicked(posx,posy);
		}else{
			checkPressedButton(backToShopButton,posx,posy);
		}
		
	}
	
	/// <summary>
	/// Each showing starts again on the first category and page, with lists rebuilt from
	/// itemsToBuy.
	/// </summary>
	public override void initForShowing(){
		categoryToolbarInt=0;
		lastCategoryToolbarInt=0;
		currentItemIndex=0;
		currentPageIndex=0;
		currentMode=ShopMode.BUY;
		currentStuff=ShopStuffCategory.CAR;
		currentState=ShopState.SHOW_ITEMS;
		Debug.Log("Has cars: "+gameManager.getPlayerCarsNumber());
		
		
		shopItemsArrays=new ArrayList[3];
		// The cast maps 0, 1 and 2 onto categories; the toolbar, boxModesTitles and the click
		// clamp all assume exactly three.
		for(int i=0;i<3;i++){
			shopItemsArrays[i]=getItemsForCategory((ShopStuffCategory)i);
			// Ceiling of count/2: 5 items give 2+1=3 pages, 4 give 2, and 0 give 0.
			pagesOfCategoriesCounter[i]=shopItemsArrays[i].Count%2==0?shopItemsArrays[i].Count/2:shopItemsArrays[i].Count/2+1;
		}
		
		// This runs before the pager exists because it only reads the lists.
		setFirstItems();
		
		
		// The pager sits at the bottom left, one button row high, sized for the CAR category's
		// pages.
		pagingControl=new PagingControl(pagesOfCategoriesCounter[(int)currentStuff],new Rect(0,Screen.height-buttonHeight,Screen.width*pagingWidth,buttonHeight),pagingSkin);
		pagingControl.setPageChangeListener(this);
		
		currentSkin=multiResSkin.getGUISkinForScreenWidth(Screen.width);
		smallerLabelsCurrentSkin=menuScript.carsSmallerLabelsSkin.getGUISkinForScreenWidth(Screen.width);
		rightAlignCurrentSkin=menuScript.carsRightAlignLabelsSkin.getGUISkinForScreenWidth(Screen.width);

		// The buy button takes whatever width is left after the name, the price, the square "?"
		// button and five margins. At 1280 wide: nameH≈69.5 and
		// buttonBuyWidth=1280-75-768-128-69.5≈239.5, so the button reaches the right screen edge.
		nameH=buttonHeight-defMargin-defMargin;
		halfH=nameH/2.0f;
		buttonBuyWidth=Screen.width-5.0f*defMargin-nameWidth-priceWidth-nameH;
		
		
		// The back-to-shop button is made here, unlike the buttons that come from
		// addRendererAction.
		backToShopButton=new ButtonHandled("BACK TO SHOP",new ActionClickHandler(handleBackToShop));
	}
	
	private void handleInAppPurchaseMenuShow(){
	}
	
	private void handleBackToShop(){
		currentState=ShopState.SHOW_ITEMS;
		backToShop();
	}
	
	/// <summary>
	/// Turning to any nonzero multiple of five asks for an advert. A jump to the last page
	/// recomputes the start of the last pair, and single steps move the window forward or back. Any
	/// other jump leaves currentItems as they were but still records the page. Example with 5
	/// items: the last-page start is 5-1=4, then 4-2=2, and getNext reads items 4 and 5, giving
	/// item 4 and a null slot.
	/// </summary>
	public void onPageChanged(int currentPage,int allPages){
		int newIndex=0;
		if(currentPage%5==0&&currentPage!=0){
			gameManager.showAdvertIfNeeded();
		}
		if(allPages==0){
			currentItems[0]=null;
			currentItems[1]=null;
		}else if(currentPage==0){
			setFirstItems();
		}else if(currentPage!=currentPageIndex && currentPage==pagesOfCategoriesCounter[(int)currentStuff]-1){
			currentItemIndex=shopItemsArrays[(int)currentStuff].Count%2==0?shopItemsArrays[(int)currentStuff].Count-2:shopItemsArrays[(int)currentStuff].Count-1;
			//because next will added
			currentItemIndex-=2;
			currentItems=getNextItemsOfCategory(currentItemIndex,out newIndex,currentStuff);
			currentItemIndex=newIndex;
		}else if(currentPage==currentPageIndex+1){
			currentItems=getNextItemsOfCategory(currentItemIndex,out newIndex,currentStuff);
			currentItemIndex=newIndex;
		}else if(currentPage==currentPageIndex-1){
			currentItems=getPrevItemsOfCategory(currentItemIndex,out newIndex,currentStuff);
			currentItemIndex=newIndex;
		}
		// The recorded page is what the next call compares against to tell a step from a jump.
		currentPageIndex=currentPage;
	}
	
	
	/// <summary>
	/// Starting at -2 makes getNext read items 0 and 1; the index is then set to 0 directly because
	/// newIndex stays -2 when the list is empty.
	/// </summary>
	private void setFirstItems(){
		if(pagesOfCategoriesCounter[(int)currentStuff]>0){
			int newIndex=0;
			currentItemIndex=-2;
			currentItems=getNextItemsOfCategory(currentItemIndex,out newIndex,currentStuff);
			currentItemIndex=0;
		}else{
			currentItems=new ShopItem[2];
		}
	}
	
	/// <summary>
	/// Only three action names are recognised, and the button caption can differ from the name. The
	/// full-version button is only created while an advert type is active; otherwise it stays null
	/// and is neither drawn nor pressed.
	/// </summary>
	public override void addRendererAction (string name, ActionClickHandler handler, bool enabled)
	{
		if(name.Equals("RETURN TO GAME")){
			returnButton=new ButtonHandled(name,handler);
		}
		if(name.Equals("PURCHASE MONEY")){
			getMoreMoneyButton=new ButtonHandled("GET MORE\nMONEY",handler);
		}
		if(name.Equals("FULL VERSION")){
			if(gameManager.hasAdvert||gameManager.hasIntersistialAdvert){
		        fullVersionButton =new ButtonHandled("NO ADS\nVERSION",handler);		
			}		
		}
	}	
	
	/// <summary>
	/// The button is two button widths wide and anchored to the bottom right; the money label sits
	/// directly above it in the right-aligned skin.
	/// </summary>
	private void renderBackButton(){
		if(returnButton!=null){
			float backButtonWidth=(int)(2*buttonWidth);
			returnButton.render((int)(currentX+Screen.width-backButtonWidth-defMargin),(int)(Screen.height-buttonHeight-defMargin),(int)backButtonWidth,(int)buttonHeight);
			GUI.skin=rightAlignCurrentSkin;
			GUI.Label(new Rect(currentX+Screen.width-backButtonWidth-3*defMargin,Screen.height-buttonHeight-defMargin-nameH,backButtonWidth,nameH),"MONEY: "+gameManager.getCurrentMoney());
		}
	}
	
	private void renderPurchaseMoneyButton(){
		if(getMoreMoneyButton!=null&&gameManager.arePurchasesReady()){
			// Each top button is half the width left beside the menu title plus two margins.
			// Get-money sits top right, and full-version sits top left, shifted down by
			// advertTopMargin only when hasAdvert is set.
			float topButtonWidth=(Screen.width-menuScript.titleWidth)/2.0f+2*defMargin;//reusing button
			getMoreMoneyButton.render((int)(currentX+Screen.width-topButtonWidth-defMargin),0,(int)topButtonWidth,(int)(menuScript.titleHeight+2*defMargin));
		}
		if(gameManager.hasAdvert||gameManager.hasIntersistialAdvert){
			if(fullVersionButton!=null){
				float topButtonY=gameManager.hasAdvert?gameManager.advertTopMargin:0;
				
				float topButtonWidth=(Screen.width-menuScript.titleWidth)/2.0f+2*defMargin;//reusing button
				fullVersionButton.render((int)(currentX),(int)topButtonY,(int)topButtonWidth,(int)(menuScript.titleHeight+2*defMargin));
			}
		}		
	}
	
	
	private void renderBackToShopButton(){
		if(backToShopButton!=null){
			float backButtonWidth=(int)(2*buttonWidth);
			backToShopButton.render((int)(currentX+Screen.width-backButtonWidth-defMargin),(int)(Screen.height-buttonHeight-defMargin),(int)backButtonWidth,(int)buttonHeight);		
		}
	}
	
	
		
	/// <summary>
	/// Returns the pair that follows the pair starting at index, reading index+2 and index+3. A
	/// slot past the end of the list stays null. newIndex moves to index+2 only when that item
	/// exists, otherwise it keeps index.
	/// </summary>
	private ShopItem[] getNextItemsOfCategory(int index,out int newIndex,ShopStuffCategory cat){
		int counter=index;
		ShopItem[] res=new ShopItem[2];
		newIndex=counter;
		counter+=2;
			if(shopItemsArrays[(int)cat].Count>counter){
				res[0]=(ShopItem)shopItemsArrays[(int)cat][counter];
				newIndex=counter;
			}
		
		counter+=1;
			if(shopItemsArrays[(int)cat].Count>counter){
				res[1]=(ShopItem)shopItemsArrays[(int)cat][counter];
			}
		return res;
	}
	
	/// <summary>
	/// Walks backwards from index, filling slot 1 with index-1 and slot 0 with index-2. newIndex ends
	/// on the lowest item read, or 0 when none exists.
	/// </summary>
	private ShopItem[] getPrevItemsOfCategory(int index,out int newIndex,ShopStuffCategory cat){
		int counter=index;
		ShopItem[] res=new ShopItem[2];
		newIndex=0;
		counter--;
		if(counter>=0){
			// Only the lower bound is checked, so callers pass an index no greater than the list
			// count.
			res[1]=(ShopItem)shopItemsArrays[(int)cat][counter];
			newIndex=counter;
		}
		
		counter--;
		if(counter>=0){
			res[0]=(ShopItem)shopItemsArrays[(int)cat][counter];
			newIndex=counter;
		}
		return res;
	}
	
	
	/// <summary>
	/// Filtering keeps the order of itemsToBuy, so that order is the page order.
	/// </summary>
	private ArrayList getItemsForCategory(ShopStuffCategory cat){
		ArrayList res=new ArrayList();
		for(int i=0;i<itemsToBuy.Count;i++){
			if(((ShopItem)itemsToBuy[i]).getCategory()==cat){
				res.Add(itemsToBuy[i]);
			}
		}
		return res;
	}
	
	/// <summary>
	/// Rebuilds the toolbar rectangle drawn in renderStuffModesButtons. At 1280 wide,
	/// toolbarX=331.25, so a press at x=700 (currentX 0) gives offset 368 and category index 1.
	/// </summary>
	protected void checkToolbarClicked(int px,int py){
		float toolbarX=2*defMargin+buttonWidth;
		if(py >topIntMargin && py<topIntMargin+buttonHeight && px>currentX+toolbarX && px<currentX+toolbarX+3*buttonWidth){
			int offsetInToolbar=(int)(px-(currentX+toolbarX));
			int categoryIndex=(int)(offsetInToolbar/buttonWidth);
			Debug.Log("cc is "+offsetInToolbar+" index "+categoryIndex+" butw"+buttonWidth);
			if(categoryIndex>2){
				categoryIndex=2;
			}
			categoryToolbarInt=categoryIndex;
		
			// The same reset as the render-side check; updating lastCategoryToolbarInt keeps that
			// check from firing again on the next frame.
			if(lastCategoryToolbarInt!=categoryToolbarInt){
				lastCategoryToolbarInt=categoryToolbarInt;
				currentStuff=(ShopStuffCategory)categoryToolbarInt;
				currentPageIndex=0;
				currentItemIndex=0;
				pagingControl.setPagesNumber(pagesOfCategoriesCounter[(int)currentStuff]);
			}
		}
	}
	
	private void renderStuffModesButtons(){
		// The shop label fills the first button column, left of the toolbar.
		renderLabelWithShadow(currentX+defMargin+Screen.width/40,topIntMargin+5.0f,buttonWidth,buttonHeight,shopLabel);
		float toolbarX=2*defMargin+buttonWidth;
		categoryToolbarInt=GUI.Toolbar(new Rect(currentX+toolbarX,topIntMargin,3*buttonWidth,buttonHeight), categoryToolbarInt, ShopItem.stuffCategoriesNames);

		// Switching category resets the page and item indices and resizes the pager, whose turn to
		// page 0 refills currentItems through onPageChanged.
		if(lastCategoryToolbarInt!=categoryToolbarInt){
			lastCategoryToolbarInt=categoryToolbarInt;
			currentStuff=(ShopStuffCategory)categoryToolbarInt;
			currentPageIndex=0;
			currentItemIndex=0;
			pagingControl.setPagesNumber(pagesOfCategoriesCounter[(int)currentStuff]);
		}
	}
	
	/// <summary>
	/// ttMarg is set only here, and checkPressedCurrentItems reads it, so hit tests use the last
	/// rendered frame's value; before the first render it is 0.
	/// </summary>
	private void renderBottomBox(){
		ttMarg=topIntMargin+1.0f*buttonHeight;
		GUI.Box(new Rect(currentX+defMargin,ttMarg,Screen.width-2*defMargin,Screen.height-ttMarg-defMargin),string.Empty);
		GUI.skin=smallerLabelsCurrentSkin;
		GUI.Label(new Rect(currentX+2.0f*defMargin+Screen.width/40,ttMarg+defMargin,Screen.width,nameH),boxModesTitles[(int)currentStuff]);
	}
	
	/// <summary>
	/// The first row sits below the box title, and the second is one buttonHeight lower. This must
	/// match renderCurrentShopItems exactly.
	/// </summary>
	protected void checkPressedCurrentItems(int posx,int posy){
		float currentY=ttMarg+2.0f*defMargin+nameH;
		if(currentItems[0] != null) {
			
			checkPressedShopItem(posx,posy,currentY,currentItems[0]);
		} 
		if(currentItems[1] != null) {
			currentY+=buttonHeight;
			
			checkPressedShopItem(posx,posy,currentY,currentItems[1]);
		}
	}
	
	private void renderCurrentShopItems(){
		float currentY=ttMarg+2.0f*defMargin+nameH;
		if(currentItems[0] != null) {
			
			renderShopItem(currentY,currentItems[0]);
		} 
		if(currentItems[1] != null) {
			currentY+=buttonHeight;
			
			renderShopItem(currentY,currentItems[1]);
		}
	}
	
	/// <summary>
	/// The row runs left to right as name, price, "?" square, then buy or sell. Non-car items split
	/// the name area into two half-height labels, and the second casts to PartItem, so every
	/// non-car item must be one.
	/// </summary>
	private void renderShopItem(float yloc,ShopItem item){
		float nameLabelHeight=nameH;
		
		float offsetX=2*defMargin;
		if(item.getCategory()!=ShopStuffCategory.CAR){
			nameLabelHeight=halfH;
		}
		GUI.Label(new Rect(this.currentX+offsetX+Screen.width/40,yloc+defMargin,nameWidth,nameLabelHeight),item.itemName);
		
		if(item.getCategory()!=ShopStuffCategory.CAR){
			
			GUI.Label(new Rect(this.currentX+offsetX+Screen.width/40,yloc+nameLabelHeight+defMargin,nameWidth,nameLabelHeight),"("+((PartItem)item).getSubcategoryName()+")");
		}
		
		offsetX+=defMargin+nameWidth;
		GUI.Label(new Rect(this.currentX+offsetX,yloc+defMargin,priceWidth,nameLabelHeight),item.price+string.Empty);
		offsetX+=defMargin+priceWidth;	
			
		if(GUI.Button(new Rect(this.currentX+offsetX,yloc+defMargin,nameH,nameH),"?")){
			showItemDetails(item);
		}
		
		offsetX+=nameH+defMargin;	
		if(GUI.Button(new Rect(this.currentX+offsetX,yloc+defMargin,buttonBuyWidth,nameH),currentMode==ShopMode.BUY?"BUY":"SELL")){
			if(currentMode==ShopMode.BUY){
				// Money is checked both here and in handleBuy; when it is short, the menu's
				// no-money handler runs instead.
				if(gameManager.getCurrentMoney()>=item.price){
					handleBuy(item);
				}else{
					
					menuScript.handleBuyWithNoMoney();
				}
			}else{
				handleSellItem(item);
			}
		}
		GUI.enabled=true;
	}
	
	/// <summary>
	/// The x offsets are recomputed exactly as in renderShopItem, minus the non-interactive labels.
	/// The comparisons are strict, so presses on edges miss.
	/// </summary>
	private void checkPressedShopItem(int px,int py,float yloc,ShopItem item){
		
		float offsetX=2*defMargin;
		
		offsetX+=defMargin+nameWidth;
		offsetX+=defMargin+priceWidth;	
		
		if(px > this.currentX+offsetX && px < this.currentX+offsetX+nameH && py >yloc+defMargin && py < yloc+defMargin+nameH){
			
			showItemDetails(item);
		}
		
		offsetX+=nameH+defMargin;	
		if(px > this.currentX+offsetX && px < this.currentX+offsetX+buttonBuyWidth && py >yloc+defMargin && py < yloc+defMargin+nameH){
			
			if(currentMode==ShopMode.BUY){
				if(gameManager.getCurrentMoney()>=item.price){
					handleBuy(item);
				}else{
					
					menuScript.handleBuyWithNoMoney();
				}
			}else{
				handleSellItem(item);
			}
		}
	}
	
	/// <summary>
	/// The page count drops only when the list was odd before removal, so the count must be read
	/// before Remove. For example, 5 items (3 pages) become 4 (2 pages), while 4 items become 3 and
	/// stay at 2 pages.
	/// </summary>
	private void removeItem(ShopItem item){
		ShopStuffCategory category=item.getCategory();
		
		if(shopItemsArrays[(int)category].Count%2!=0){
			pagesOfCategoriesCounter[(int)category]--;
		}
		
		shopItemsArrays[(int)category].Remove(item);
	}
	
	/// <summary>
	/// Car purchases rebuild the menu's display object so it reflects the new car. Mines stay in
	/// the list, so they can be bought repeatedly; any other bought item is removed and the view
	/// returns to page one with a resized pager.
	/// </summary>
	private void handleBuy(ShopItem item){
		if(gameManager.getCurrentMoney()>=item.price){
			gameManager.decreaseMoney(item.price);
			if(item.getCategory()==ShopStuffCategory.CAR){
				gameManager.addCarById(item.destPrefabId);
				Debug.Log("Has cars: "+gameManager.getPlayerCarsNumber());
				menuScript.destroyTablicaObject();
				menuScript.createTablicaIfNeeded();
			}else{
				gameManager.addPartById(item.id);
			}
			
			gameManager.persistState();
			
			
			if (!(item is MineItem)) {
				removeItem(item);
				currentPageIndex = 0;
				currentItemIndex = 0;
				pagingControl.setPagesNumber(pagesOfCategoriesCounter[(int)currentStuff]);
				setFirstItems();
				
			} 
		}
	}
	
	private void handleSellItem(ShopItem item){
	}
	
	/// <summary>
	/// Swaps the details prefab back for the menu's regular display object.
	/// </summary>
	private void backToShop(){

		menuScript.destroyTablicaObject();
		menuScript.createTablicaIfNeeded();
		currentShopItem=null;
	}
	
	/// <summary>
	/// The state switches even when no prefab is found, and the old display object then stays.
	/// Weapons are placed 2.3 units lower than the camera target; every prefab takes the target's
	/// rotation and replaces tablicaObject.
	/// </summary>
	private void showItemDetails(ShopItem item){
		currentShopItem=item;
		currentState=ShopState.SHOW_DETAILS;
		GameObject prefabGo=null;
		Vector3 addPos = Vector3.zero;
		//show as desplay object;
		if(item.getCategory()==ShopStuffCategory.CAR){
			prefabGo=gameManager.getCarPrefabById(item.destPrefabId);
		}else if(item.getCategory()==ShopStuffCategory.PART){
			prefabGo=gameManager.getPartPrefabById(item.destPrefabId);
		}else if(item.getCategory()==ShopStuffCategory.WEAPON){
			prefabGo=gameManager.getPartPrefabById(item.destPrefabId);
			addPos = new Vector3(0, -2.3f, 0);
		}
		
		if(prefabGo!=null){
			menuScript.destroyTablicaObject();
			menuScript.tablicaObject=(GameObject)UnityEngine.Object.Instantiate(prefabGo,
			                          menuScript.cameraTargetPosition.position+addPos,
			                          menuScript.cameraTargetPosition.rotation);
			
		}	
	}
	
	
	/// <summary>
	/// The text is drawn first at 90%-opaque black, 3 pixels down and right, then in white on top;
	/// contentColor is left white.
	/// </summary>
	private void renderLabelWithShadow(float x,float y,float width,float height,string textToRender){
		float shadowOffsetX=3f;
		float shadowOffsetY=3f;
		GUI.contentColor=new Color(0,0,0,0.9f);
		GUI.Label(new Rect(x+shadowOffsetX,y+shadowOffsetY,width,height),textToRender);
		GUI.contentColor=Color.white;
		GUI.Label(new Rect(x,y,width,height),textToRender);
	}
	
	/// <summary>
	/// Cars, guns and mines put their title at topIntMargin and stack three half-height rows from
	/// Screen.height-3*halfH-3*defMargin, so the third row ends one margin above the bottom.
	/// Engines and wheels put their title at y=60 with one full-height row at the bottom. Each
	/// branch casts to the subclass its subcategory implies.
	/// </summary>
	private void renderShopItemDetails(ShopItem item){
		
		int textIndent = Screen.width/40;
		if(item.getCategory()==ShopStuffCategory.CAR){
			CarItem carItem=(CarItem)item;
			
			float labelY=topIntMargin;
			
			
			
			GUI.skin=menuScript.carsBigLabelSkin;
			renderLabelWithShadow(currentX+defMargin+textIndent,labelY,Screen.width,2*nameH,carItem.itemName);
			GUI.skin=currentSkin;
			
			labelY=Screen.height-3*halfH-3*defMargin;
			GUI.skin=smallerLabelsCurrentSkin;
			GUI.Label(new Rect(currentX+defMargin+textIndent,labelY,Screen.width,halfH),"TOP SPEED: "+carItem.topSpeed+" mph");
			labelY+=defMargin+halfH;
			GUI.Label(new Rect(currentX+defMargin+textIndent,labelY,Screen.width,halfH),"MAX WHEEL TURN: "+carItem.wheelsMaxAngle);
			labelY+=defMargin+halfH;
			GUI.Label(new Rect(currentX+defMargin+textIndent,labelY,Screen.width,halfH),"RESISTANCE: "+carItem.resistance);

		}else{
			PartItem part=(PartItem)item;
			if(part.getSubcategory()==PartSubcategory.ENGINE){
				EngineItem engineItem=(EngineItem)item;
				float labelY=60;
				
				GUI.skin=menuScript.carsBigLabelSkin;
				
				renderLabelWithShadow(currentX+defMargin+textIndent,labelY,Screen.width,2*nameH,engineItem.itemName);
				GUI.skin=currentSkin;
				
				labelY=Screen.height-nameH-defMargin;
				
				GUI.skin=smallerLabelsCurrentSkin;
				GUI.Label(new Rect(currentX+defMargin+textIndent,labelY,Screen.width,nameH),"ADDITIONAL SPEED: "+engineItem.additionalSpeed);
				
			}else if(part.getSubcategory()==PartSubcategory.WHEEL){
				WheelItem wheelItem=(WheelItem)item;
				float labelY = 60;
				
				GUI.skin=menuScript.carsBigLabelSkin;
				
				renderLabelWithShadow(currentX+defMargin+textIndent,labelY,Screen.width,2*nameH,wheelItem.itemName);
				GUI.skin=currentSkin;
				
				labelY=Screen.height-nameH-defMargin;
				GUI.skin=smallerLabelsCurrentSkin;
				GUI.Label(new Rect(currentX+defMargin+textIndent,labelY,Screen.width,nameH),"ADDITIONAL TURN: "+wheelItem.angleModifier);
			}else if(part.getSubcategory()==PartSubcategory.GUN){
				WeaponItem weaponItem=(WeaponItem)item;
				float labelY=topIntMargin;
				
				GUI.skin=menuScript.carsBigLabelSkin;
				renderLabelWithShadow(currentX+defMargin+textIndent,labelY,Screen.width,2*nameH,weaponItem.itemName);
				GUI.skin=currentSkin;
				labelY=Screen.height-3*halfH-3*defMargin;
				
				

				
				GUI.skin=smallerLabelsCurrentSkin;
				GUI.Label(new Rect(currentX+defMargin+textIndent,labelY,Screen.width,halfH),"SHOOT FORCE: "+weaponItem.shootForce+" kN");
				labelY+=defMargin+(halfH);
				GUI.Label(new Rect(currentX+defMargin+textIndent,labelY,Screen.width,halfH),"FIRE RATE: "+weaponItem.fireRate+"/s");
				
				labelY+=defMargin+(halfH);
				// An autoAimSpeed of -1 is shown as "NOT SUPPORTED".
				string autoAimText = weaponItem.autoAimSpeed == -1 ? "NOT SUPPORTED" : weaponItem.autoAimSpeed+string.Empty;
				GUI.Label(new Rect(currentX+defMargin+textIndent,labelY,Screen.width,halfH),"AUTO AIM SPEED: "+autoAimText);

			} else if (part.getSubcategory()==PartSubcategory.MINE) {
				
				
				MineItem mineItem = (MineItem)item;
				float labelY = topIntMargin;
				
				GUI.skin=menuScript.carsBigLabelSkin;
				renderLabelWithShadow(currentX+defMargin+textIndent,labelY,Screen.width,2*nameH,mineItem.itemName);
				GUI.skin=currentSkin;
				labelY=Screen.height-3*halfH-3*defMargin;
				
				
				
				
				GUI.skin=smallerLabelsCurrentSkin;
				GUI.Label(new Rect(currentX+defMargin+textIndent,labelY,Screen.width,halfH),"EXPLOSION FORCE: "+mineItem.shootForce+" kN");
				labelY+=defMargin+(halfH);
				
				int ownedMines = gameManager.getMinesNumberForMine(mineItem.mineId);
				GUI.Label(new Rect(currentX+defMargin+textIndent,labelY,Screen.width,halfH),"OWNED NUMBER: "+ownedMines);
				
			}
		}
		
	}
	
	/// <summary>
	/// The skin is reset before the toolbar because renderBottomBox leaves the smaller-label skin
	/// active. The pager is moved to currentX each frame so it follows the rest of the screen.
	/// </summary>
	public override void renderInternal(){
		GUI.skin=currentSkin;	
		if(currentState==ShopState.SHOW_ITEMS){
			renderBottomBox();
		
			
			
			GUI.skin=currentSkin;	
			renderStuffModesButtons();
		
			
			
			pagingControl.setX(currentX);
			pagingControl.render();
			
			GUI.skin=smallerLabelsCurrentSkin;
			renderCurrentShopItems();
			
			
			
			renderPurchaseMoneyButton();
			renderBackButton();
		}else{
			renderBackToShopButton();
			if(currentShopItem!=null){
				renderShopItemDetails(currentShopItem);
			}
		}
	}
}
