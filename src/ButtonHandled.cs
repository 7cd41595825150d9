/*
 * An immediate-mode GUI button that calls a handler when clicked. render draws it and remembers
 * its rectangle, so checkClickedExternally can hit-test a position given from outside against
 * where it was last drawn.
 */
using UnityEngine;

public class ButtonHandled {
	
	private string caption;
	private ActionClickHandler clickHandler;
    private ActionClickHandlerWithCaption clickHandlerWithCaption;
	
	private bool enabled;
	
	private int posx;
	private int posy;
	
	private int width;
	private int height;
	
	public ButtonHandled(string caption, ActionClickHandler handler)
	{
		this.caption=caption;
		clickHandler=handler;
		enabled=true;
	}

    public ButtonHandled(string caption, ActionClickHandlerWithCaption handler)
    {
        this.caption = caption;
        clickHandlerWithCaption = handler;
        enabled = true;
    }
	
	public void setEnabled(bool isEnabled)
	{
		enabled=isEnabled;
	}
	
	public void setCaption(string newCaption)
	{
		caption=newCaption;
	}
	
	/// <summary>
	/// Each constructor sets just one handler, so only that one runs. The caption variant gets the
	/// current caption.
	/// </summary>
	public void invokeHandler()
	{
        if (clickHandler != null)
        {
            clickHandler();
        }
        if (clickHandlerWithCaption != null)
        {
            clickHandlerWithCaption(caption);
        }
	}
	
	public void render(int x, int y,int w, int h)
	{
		posx=x;
		posy=y;
		width=w;
		height=h;
		
		// The button is greyed out only while it is drawn, and then GUI.enabled is set back to
		// true for the controls after it.
		GUI.enabled=enabled;
		if(GUI.Button(new Rect(x,y,w,h),caption))
		{
			invokeHandler();
		}
		GUI.enabled=true;
	}
	
	/// <summary>
	/// Uses the rectangle from the last render; before the first render it is zero size at the
	/// origin. The right and bottom edges are exclusive.
	/// </summary>
	public void checkClickedExternally(int x, int y)
	{
		if(enabled && x>=posx && x<posx+width && y>=posy && y<posy+height)
		{
			invokeHandler();
		}
	}
}
