using UnityEngine;

/// <summary>
/// Immediate-mode button that remembers its last drawn rectangle so clicks can also be routed to it
/// from outside the GUI pass.
/// </summary>
public class ButtonHandled {
	
	private string caption;
	private ActionClickHandler clickHandler;
    private ActionClickHandlerWithCaption clickHandlerWithCaption;
	
	private bool enabled;
	
	private int posx;
	private int posy;
	
	private int width;
	private int height;
	
	public ButtonHandled(string c, ActionClickHandler ch)
	{
		caption=c;
		clickHandler=ch;
		enabled=true;
	}

    public ButtonHandled(string c, ActionClickHandlerWithCaption ch)
    {
        caption = c;
        clickHandlerWithCaption = ch;
        enabled = true;
    }
	
	public void setEnabled(bool flag)
	{
		enabled=flag;
	}
	
	public void setCaption(string capt)
	{
		caption=capt;
	}
	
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
	
	public void render(int xx, int yy,int ww, int hh)
	{
		posx=xx;
		posy=yy;
		width=ww;
		height=hh;
		
		// GUI.enabled is global, so it is reset to true after drawing to avoid disabling later
		// controls.
		GUI.enabled=enabled;
		if(GUI.Button(new Rect(xx,yy,ww,hh),caption))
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
