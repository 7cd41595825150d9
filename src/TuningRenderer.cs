/*
 * Draws the tuning screen for the player's current car and applies part changes. It has two
 * states: the main view shows the mounted engine, wheels and weapon with a CHANGE button per row
 * plus the car's stats, and the selection list shows a ButtonsGrid of mountable items for the
 * chosen slot. Presses arrive through handleExternalPress, which hit-tests the same rectangles
 * that the render methods draw, so the two must stay in step. initForShowing must run before
 * rendering because it loads the car and the three item lists. Picking an item swaps the part
 * through gameManager, saves the state, rebuilds the menu's tablica and returns to the main view.
 */
using System;
using System.Collections;
using UnityEngine;

public class TuningRenderer : GUIRendererObject
{
	private int labelHeight;
	private int topIntMargin;
	private float ttMarg;
	private float buttonWidth;
	private float buttonHeight;
	private float nameH;
	private float halfH;
	private float buttonBuyWidth;
	private float topMargin = 0.24f;
	private string titleLabel = "SELECTED CAR:  ";
	private PagingControl pagingControl;
	private float pagingXLocation = 0.66f;
	private float pagingWidth = 0.33f;
	private float pagingTop = 0.13f;
	private int leftMargin = 18;
	private float buttonsNum = 4.5f;
	private float defMargin = 15f;
	private MultiResSkin multiResSkin;
	private GUISkin currentSkin;
	private GUISkin smallerLabelSkin;
	private MenuScript menuScript;
	private GameManagerScript gameManager;
	private ButtonHandled returnButton;
	private ButtonHandled backToShopButton;
	private MultiResSkin pagingSkin;
	private float nameWidth = 0.4f;
	private float priceWidth = 0.1f;
	private EigCar currentCar;
	private ArrayList enginesToMount;
	private ArrayList wheelsToMount;
	private ArrayList weaponsToMount;
	/// <summary>
	/// Points at one of the three lists above, so that an index from the parts grid maps into it.
	/// </summary>
	private ArrayList selectedArrayList;
	private ShopStuffCategory selectedCategory;
	private PartSubcategory selectedSubcategory;
	/// <summary>
	/// Labels of the current grid in button order; handlePartPressed maps a pressed label back to
	/// its index through this array.
	/// </summary>
	protected string[] currentItems;
	protected ButtonsGrid currentPartsGrid;
	private RenderState renderState;
	private Vector2 scrollPosition;
	private int prevSelect;
	private float bottomBoxLocY = 0.75f;
	
	/// <summary>
	/// Layout sizes are computed once, from the screen size at construction time. At 1280x720:
	/// topIntMargin 172, labelHeight 93, buttonWidth (1280 - 5.5*15)/4.5 ≈ 266, buttonHeight (720 -
	/// 172)/6.6 ≈ 83, nameH ≈ 53 (the row height in the main view), nameWidth 512 and priceWidth
	/// 128.
	/// </summary>
	public TuningRenderer(MultiResSkin pagingSkin, MultiResSkin multiSkin, MenuScript menuScript) : base()
	{
		this.menuScript = menuScript;
		topIntMargin = (int)(Screen.height * topMargin);
		labelHeight = (int)(Screen.height * pagingTop);
		buttonWidth = (Screen.width - (buttonsNum + 1) * defMargin) / buttonsNum;
		buttonHeight = (Screen.height - topIntMargin) / 6.6f;
		nameWidth *= Screen.width;
		priceWidth *= Screen.width;		
		nameH = buttonHeight - 2 * defMargin;
		halfH = nameH / 2;
		buttonBuyWidth = Screen.width - 5 * defMargin - nameWidth - priceWidth - nameH;
		ttMarg = topIntMargin + 0.7f * buttonHeight;
		multiResSkin = multiSkin;
		currentSkin = multiResSkin.getGUISkinForScreenWidth(Screen.width);
		smallerLabelSkin = menuScript.carsSmallerLabelsSkin.getGUISkinForScreenWidth(Screen.width);
		gameManager = menuScript.gameManager;
		this.pagingSkin = pagingSkin;
		bottomBoxLocY *= Screen.height;
		
	}

	/// <summary>
	/// Builds the grid for selectedArrayList one margin below the title label, starting at one
	/// sixth of the screen width and spanning four sixths of it.
	/// </summary>
	protected void updatePartsList()
	{
		float tableStart = topIntMargin + labelHeight + defMargin;
		int listNum = selectedArrayList.Count;

		createItemsListButtons(Screen.width/6, tableStart, 4*Screen.width/6, listNum * buttonHeight, selectedArrayList, selectedCategory, selectedSubcategory);
	}
	
	/// <summary>
	/// Routes a press by state. In the main view it goes to the RETURN button, to the paging
	/// control if one is set, and to the three CHANGE rows. In the selection list it goes to the
	/// parts grid and the BACK button.
	/// </summary>
	public override void handleExternalPress(int posx, int posy)
	{
		if (renderState == RenderState.MAIN_VIEW)
		{
			checkPressedButton(returnButton,posx,posy);
			if(pagingControl != null)
			{
				pagingControl.checkExternalPress(posx,posy);
			}
			
			checkButtonsPressed(posx,posy);
		}
		else
		{
			if(currentPartsGrid != null)
			{
				currentPartsGrid.checkClickedExternally(posx,posy);
			}

			checkPressedButton(backToShopButton,posx,posy);
		}
	}

	/// <summary>
	/// Reloads the current car and the three candidate lists each time the screen is shown, and
	/// recreates the BACK button that leads from the selection list to the main view.
	/// </summary>
	public override void initForShowing()
	{
		updateSelectedCar();
		updateArrays();
		backToShopButton = new ButtonHandled("BACK",handleBackToCars);
	}
	
	/// <summary>
	/// Fills the three candidate lists from gameManager. A main-view row is enabled only when its
	/// list is non-empty or a part is already mounted in that slot.
	/// </summary>
	private void updateArrays()
	{
		Debug.Log("Updating arrays!");

		enginesToMount = gameManager.getPlayerPartsBySubcategory(PartSubcategory.ENGINE,true);
		Debug.Log("" + enginesToMount.Count);
		wheelsToMount = gameManager.getPlayerPartsBySubcategory(PartSubcategory.WHEEL,true);
		weaponsToMount = gameManager.getPlayerItemsByCategory(ShopStuffCategory.WEAPON,true);
	}

	/// <summary>
	/// Builds the label for an item, adding the speed bonus for engines and the turn-angle bonus
	/// for wheels. For example, an engine with additionalSpeed 10 becomes its name plus "(+10
	/// mph)". Any other PartItem type gives null.
	/// </summary>
	private string prepareString(PartItem item)
	{
		if (item is EngineItem)
		{
			EngineItem engItem = (EngineItem) item;
			return engItem.itemName + "(+" + engItem.additionalSpeed + " mph)";
		}
		else if (item is WheelItem)
		{
			WheelItem wheelItem = (WheelItem) item;
			return wheelItem.itemName + "(+" + wheelItem.angleModifier + " degrees)";
		}
		else if (item is WeaponItem)
		{
			WeaponItem wpnItem = (WeaponItem) item;
			return wpnItem.itemName;
		}

		return null;
	}

	/// <summary>
	/// Clears the slot chosen by the category, and for parts also by the subcategory, then has
	/// gameManager unmount that part by id. For WEAPON the subcategory is not read. An empty slot
	/// leads to no call, so this can run before every mount.
	/// </summary>
	private void removeUpgrade(ShopStuffCategory cat, PartSubcategory subcat)
	{
		PartItem partToRemove = null;

		if (cat == ShopStuffCategory.PART && subcat == PartSubcategory.ENGINE && currentCar.getEngineItem() != null)
		{
			partToRemove = currentCar.getEngineItem();
			currentCar.setEngineItem(null);
		}
		
		if (cat == ShopStuffCategory.PART && subcat == PartSubcategory.WHEEL && currentCar.getWheelItem() != null)
		{
			partToRemove = currentCar.getWheelItem();
			currentCar.setWheelItem(null);
		}

		if (cat == ShopStuffCategory.WEAPON && currentCar.getWeaponItem() != null)
		{
			partToRemove = currentCar.getWeaponItem();
			currentCar.setWeaponItem(null);
		}

		if (partToRemove != null)
		{
			gameManager.unmountPartById(partToRemove.id);
		}
	}

	protected void renderItemsListButtons()
	{
		if(currentPartsGrid != null)
		{
			currentPartsGrid.render();
		}
	}

	/// <summary>
	/// Label 0 is the empty choice, NONE for weapons and REGULAR for parts. Labels 1..n are the
	/// items in list order, so button index i maps to items[i-1]. The loop fills labels[ii+1] but
	/// adds labels[ii], one step behind, and the call after the loop adds the last label. With an
	/// empty list, only the empty choice is added. The width and height parameters are not read;
	/// the values passed to ButtonsGrid are divided by the screen size.
	/// </summary>
	protected void createItemsListButtons(float x, float y, float width, float height, ArrayList items, ShopStuffCategory cat, PartSubcategory subcat)
	{
		int listNum = items.Count;
		string[] labels = new string[listNum + 1];
		
		labels[0] = cat == ShopStuffCategory.WEAPON ? "NONE" : "REGULAR";
		
		currentItems = labels;
		int gridColNum = 1;
		int gridRowNum = labels.Length;
		currentPartsGrid = new ButtonsGrid(gridColNum,gridRowNum,x/Screen.width,y/Screen.height,(2*defMargin + buttonHeight)/Screen.height);

		for (int ii = 0; ii < listNum; ii++)
		{
			labels[ii+1] = prepareString((PartItem)items[ii]);
			currentPartsGrid.addButton(labels[ii],handlePartPressed,true);
		}
		currentPartsGrid.addButton(labels[labels.Length-1], handlePartPressed,true);
	}

	/// <summary>
	/// Finds the pressed label in currentItems by string equality and stops at the first match, so
	/// items with equal labels all resolve to the first of them. The old part is always removed
	/// first. For ii &gt; 0, selectedArrayList[ii - 1] is then mounted on the current car. After
	/// that, the stats are recomputed, the state is saved, the tablica is rebuilt and the view
	/// returns to the main view, which reloads the lists.
	/// </summary>
	protected void handlePartPressed(string data)
	{
		for(int ii = 0; ii < currentItems.Length; ii++)
		{
			if (data == currentItems[ii])
			{
				if (ii == 0)
				{
					removeUpgrade(selectedCategory, selectedSubcategory);
				}
				else
				{
					removeUpgrade(selectedCategory, selectedSubcategory);
					gameManager.mountPartToCarById(((PartItem)selectedArrayList[ii - 1]).id, currentCar.getCarItem().id);
				}

				currentCar.setPropertiesFromShopItems(gameManager, true);
				
				gameManager.persistState();
				
				menuScript.destroyTablicaObject();
				menuScript.createTablicaIfNeeded();
				
				handleBackToCars();
				break;
			}
		}
	}

	/// <summary>
	/// Immediate-mode form of the same choice. SelectionGrid gets -1 so no entry stays highlighted,
	/// and it returns a non-negative index only in the frame an entry is clicked. Index 0 clears
	/// the slot and index i mounts items[i-1]. The Begin and End calls stay paired even when a
	/// click switches the view.
	/// </summary>
	private void renderItemsList(float x, float y, float width, float height, ArrayList items, ShopStuffCategory cat, PartSubcategory subcat)
	{
		int index = -1;
		GUILayout.BeginArea(new Rect(currentX + x, y,width,height));

		int listNum = items.Count;
		string[] labels = new string[listNum + 1];

		labels[0] = cat == ShopStuffCategory.WEAPON ? "NONE" : "REGULAR";
		for (int ii = 0; ii < listNum; ii++)
		{
			labels[ii+1] = prepareString((PartItem)items[ii]);
		}

		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		index = GUILayout.SelectionGrid(-1, labels, 1);

		if (index >= 0)
			{
			if (index == 0)
			{
				removeUpgrade(cat, subcat);
			}
			else
			{
				removeUpgrade(cat, subcat);
				gameManager.mountPartToCarById(((PartItem)items[index-1]).id, currentCar.getCarItem().id);
			}

			currentCar.setPropertiesFromShopItems(gameManager, true);

			gameManager.persistState();

			menuScript.destroyTablicaObject();
			menuScript.createTablicaIfNeeded();

			handleBackToCars();
		}
		
		GUILayout.EndScrollView();
		
		GUILayout.EndArea();
	}
	
	private void updateSelectedCar()
	{
		GameObject carFromDb = gameManager.getCurrentPlayerCar();
		if(carFromDb != null)
		{
			currentCar = carFromDb.GetComponent<EigCar>();
		}
	}
	
	/// <summary>
	/// Reloading the lists here keeps them in step with the part just mounted or removed.
	/// </summary>
	private void handleBackToCars()
	{
		renderState = RenderState.MAIN_VIEW;
		updateArrays();
	}
	
	/// <summary>
	/// With no car, only the title and the RETURN button are drawn; the title gets twice the height
	/// to fit the longer message. With a car, the state picks between the slot rows and the parts
	/// grid.
	/// </summary>
	public override void renderInternal()
	{
		GUI.skin = currentSkin;
		
		//first render title label
		float height = currentCar == null ? labelHeight * 2 : labelHeight;
		renderLabelWithShadow(currentX + leftMargin + Screen.width / 40, topIntMargin, Screen.width, height, currentCar != null ?  titleLabel + currentCar.getCarItem().itemName : "YOU DON'T HAVE ANY CARS YET. BUY SOME IN THE SHOP");
		
		if (currentCar != null)
		{ 
			if (renderState == RenderState.MAIN_VIEW)
			{	
				renderCurrentCarDetails();
				renderBackButton();
			}
			else
			{
				renderItemsListButtons();

				renderBackToShopButton();
			}
		}
		else
		{
		renderBackButton();
		}
	}

	/// <summary>
	/// Repeats the row layout of renderCurrentCarDetails: rows of height nameH start at
	/// topIntMargin + labelHeight and are spaced by defMargin, and the button starts at 0.75 of the
	/// screen width. At 1280x720 the engine row spans y 265 to 318, the wheels row starts at 333
	/// and the weapon row at 401. A row that is drawn disabled also ignores presses here.
	/// </summary>
	private void checkButtonsPressed(int px, int py)
	{
		float rowHeight = nameH;
		float rowY = topIntMargin + labelHeight;
		float buttonX = 0.75f * Screen.width;
		float buttonW = Screen.width - buttonX - defMargin;

		bool active = enginesToMount.Count > 0 || currentCar.getEngineItem() != null;

		if (active && GameManagerScript.isPointInRect(px, py, new Rect(currentX + buttonX, rowY, buttonW, rowHeight)))
		{
			renderState = RenderState.SELECTION_LIST;
			selectedCategory = ShopStuffCategory.PART;
			selectedSubcategory = PartSubcategory.ENGINE;
			selectedArrayList = enginesToMount;
			updatePartsList();
		}

		rowY += defMargin + rowHeight;
		
		active = wheelsToMount.Count > 0 || currentCar.getWheelItem() != null;

		if (active && GameManagerScript.isPointInRect(px, py, new Rect(currentX + buttonX, rowY, buttonW, rowHeight)))
		{
			renderState = RenderState.SELECTION_LIST;
			selectedCategory = ShopStuffCategory.PART;
			selectedSubcategory = PartSubcategory.WHEEL;
			selectedArrayList = wheelsToMount;
			updatePartsList();
		}

		rowY += defMargin + rowHeight;

		active = weaponsToMount.Count > 0 || currentCar.getWeaponItem() != null;

		if (active && GameManagerScript.isPointInRect(px, py, new Rect(currentX + buttonX, rowY, buttonW, rowHeight)))
		{
			renderState = RenderState.SELECTION_LIST;
			selectedCategory = ShopStuffCategory.WEAPON;
			// selectedSubcategory keeps its previous value, since removeUpgrade does not read it
			// for weapons.
			selectedArrayList = weaponsToMount;
			updatePartsList();
		}
	}

	/// <summary>
	/// Each slot row is drawn disabled when it has no candidates and nothing mounted, so its CHANGE
	/// button cannot be clicked. A click opens the selection list for that slot, just as
	/// checkButtonsPressed does for external presses.
	/// </summary>
	private void renderCurrentCarDetails()
	{
		int textIndent = Screen.width / 40;
		GUI.skin = currentSkin;
        float rowHeight = nameH;
        float rowY = topIntMargin + labelHeight;
		float buttonX = 0.75f * Screen.width;
		float nameW = buttonX - 2 * defMargin;
		float buttonW = Screen.width - buttonX - defMargin;

		//first render engine mod area
    	GUI.enabled = enginesToMount.Count > 0 || currentCar.getEngineItem() != null;
    	
    	renderLabelWithShadow(currentX + defMargin + textIndent, rowY, nameW, rowHeight, "ENGINE: " + (currentCar.getEngineItem() != null ? currentCar.getEngineItem().itemName : "REGULAR"));

    	if (GUI.Button (new Rect(currentX + buttonX, rowY, buttonW, rowHeight), "CHANGE"))
		{
			renderState = RenderState.SELECTION_LIST;
			selectedCategory = ShopStuffCategory.PART;
			selectedSubcategory = PartSubcategory.ENGINE;
			selectedArrayList = enginesToMount;
			updatePartsList();
		}
		
		rowY += defMargin + rowHeight;
		
		//second wheels mod area
		GUI.enabled = wheelsToMount.Count > 0 || currentCar.getWheelItem() != null;

    	renderLabelWithShadow(currentX + defMargin + textIndent, rowY, nameW, rowHeight, "WHEELS: " + (currentCar.getWheelItem() != null ? currentCar.getWheelItem().itemName : "REGULAR"));

		if (GUI.Button (new Rect(currentX + buttonX, rowY, buttonW, rowHeight), "CHANGE"))
		{
			renderState = RenderState.SELECTION_LIST;
			selectedCategory = ShopStuffCategory.PART;
			selectedSubcategory = PartSubcategory.WHEEL;
			selectedArrayList = wheelsToMount;
			updatePartsList();
		}

		rowY += defMargin + rowHeight;

		//third weapons mod area
		GUI.enabled = weaponsToMount.Count > 0 || currentCar.getWeaponItem() != null;

		renderLabelWithShadow(currentX + defMargin + textIndent, rowY, nameW, rowHeight, "WEAPON: " + (currentCar.getWeaponItem() != null ? currentCar.getWeaponItem().itemName : "NONE"));
		
		if (GUI.Button (new Rect(currentX + buttonX, rowY, buttonW, rowHeight), "CHANGE"))
		{
			renderState = RenderState.SELECTION_LIST;
			selectedCategory = ShopStuffCategory.WEAPON;
			selectedArrayList = weaponsToMount;
			updatePartsList();
		}

		// Restores enabled so that the stat labels and anything drawn later in this frame are not
		// greyed out by the weapon row's state.
		GUI.enabled = true;

		rowY += defMargin + rowHeight;

		renderLabelWithShadow(currentX + defMargin + textIndent, rowY, Screen.width, rowHeight, "TOP SPEED: " + currentCar.topSpeed + " mph");

		rowY += defMargin + rowHeight;
		
		renderLabelWithShadow(currentX + defMargin + textIndent, rowY, Screen.width, rowHeight, "MAX WHEEL TURN: " + currentCar.maximumTurn);
		
		rowY += defMargin + rowHeight;
		
		renderLabelWithShadow(currentX + defMargin + textIndent, rowY, Screen.width, rowHeight, "RESISTANCE: " + currentCar.getCarItem().resistance);
	}

	
	
	/// <summary>
	/// The RETURN button exists only after addRendererAction has received it. It sits in the
	/// bottom-right corner, buttonWidth wide and buttonHeight tall, inset by defMargin.
	/// </summary>
	private void renderBackButton()
	{
		if(returnButton != null)
		{
			float endWidth = (int) (buttonWidth);
			returnButton.render((int) (currentX + Screen.width - endWidth - defMargin), (int) (Screen.height - buttonHeight - defMargin), (int) endWidth, (int)buttonHeight);
		}
	}
	
	/// <summary>
	/// Uses the same corner as the RETURN button; renderInternal never draws the two in the same
	/// state.
	/// </summary>
	private void renderBackToShopButton()
	{
		if(backToShopButton != null)
		{
			float endWidth = (int) (buttonWidth);
			backToShopButton.render((int) (currentX + Screen.width - endWidth - defMargin), (int) (Screen.height - buttonHeight - defMargin), (int) endWidth, (int) buttonHeight);
		}
	}
	
	/// <summary>
	/// Only an action named RETURN is kept; any other name is ignored.
	/// </summary>
	public override void addRendererAction(string name, ActionClickHandler handler, bool enabled)
	{
		if(name.Equals("RETURN"))
		{
			returnButton = new ButtonHandled(name,handler);
		}
	}

	private enum RenderState
	{
		MAIN_VIEW,
		SELECTION_LIST
	}
}
