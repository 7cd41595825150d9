/*
 * Lays out buttons in a fixed grid sized to the screen. The constructor turns the percentage
 * margins into pixels and divides what remains into equal cells. render then places the buttons
 * row by row, shifted by a settable x offset.
 */
using UnityEngine;
using System.Collections;

public class ButtonsGrid {
	private int columns;
	private int rows;
	private int padding;
	
	private float buttonMarginXPercent;
	private float buttonMarginTopPercent;
	private float buttonMarginBottomPercent;
	
	private ArrayList buttons;
	
	private int xmargin;
	private int ymargin;
	
	private int buttonWidth;
	private int buttonHeight;
	
	private float currentX;
	
	public ButtonsGrid(int columnCount, int rowCount, float marginXPercent,float marginTopPercent, float marginBottomPercent)
	{
		columns=columnCount;
		rows=rowCount;
		buttonMarginXPercent=marginXPercent;
		buttonMarginTopPercent=marginTopPercent;
		buttonMarginBottomPercent = marginBottomPercent;
		
		buttons=new ArrayList();
		
		// Sizes are fixed from the screen at construction. For an 800-pixel width, a 0.1 margin, 4
		// columns and zero padding: xmargin is 80, the full width is 640 and each button is 160
		// wide.
		xmargin=(int)(buttonMarginXPercent*Screen.width);
		int fullWidth=Screen.width-2*xmargin;
		buttonWidth=(fullWidth-(columns-1)*padding)/columns;
		
		ymargin=(int)(buttonMarginTopPercent*Screen.height);
		int bottomMargin=(int)(buttonMarginBottomPercent*Screen.height);
		int fullHeight=Screen.height-ymargin-bottomMargin;
		buttonHeight=(fullHeight-(rows-1)*padding)/rows;
	}
	
	public void addButton(string name,ActionClickHandler handler, bool enabled)
	{
		ButtonHandled button=new ButtonHandled(name,handler);
		button.setEnabled(enabled);
		buttons.Add(button);
	}

    public void addButton(string name, ActionClickHandlerWithCaption handler, bool enabled)
    {
        ButtonHandled button = new ButtonHandled(name, handler);
        button.setEnabled(enabled);
        buttons.Add(button);
    }
	
	public void checkClickedExternally(int x, int y)
	{
		for(int i=0;i<buttons.Count;i++)
		{
			ButtonHandled button=(ButtonHandled)buttons[i];
			button.checkClickedExternally(x,y);
		}
	}
	
	public void setXOffset(float offset)
	{
		currentX=offset;
	}
	
	public float getWidth()
	{
		return buttonWidth;
	}
	
	public float getButtonHeight()
	{
		return buttonHeight;
	}
	
	/// <summary>
	/// index is the order of addButton calls. An index out of range makes ArrayList throw.
	/// </summary>
	public void setButtonLabel(int index, string label)
	{
		ButtonHandled button=(ButtonHandled) buttons[index];
		button.setCaption(label);
	}
	
	public void setButtonEnabled(int index, bool enabled)
	{
		ButtonHandled button=(ButtonHandled) buttons[index];
		button.setEnabled(enabled);
	}
	
	/// <summary>
	/// Buttons fill left to right and wrap after columns entries. Button 5 in a 4-column grid lands
	/// at column 0, row 1.
	/// </summary>
	public void render()
	{
		int currentRow=0,currentCol=0;
		
		int offsetX=buttonWidth+padding;
		int offsetY=buttonHeight+padding;
		
		for(int i=0;i<buttons.Count;i++)
		{
			ButtonHandled button=(ButtonHandled)buttons[i];
			
			button.render((int)currentX+ xmargin+currentCol*offsetX,ymargin+currentRow*offsetY,
			          buttonWidth,buttonHeight);
			
			currentCol++;
			if(currentCol==columns)
			{
				currentCol=0;
				currentRow++;
			}
		}
	}
}
