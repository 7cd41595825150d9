/*
 * A texture drawn at a fixed position and scale through the immediate-mode GUI. checkClicked tests
 * a point against the image's bounds and runs the handler on a hit.
 */
using UnityEngine;

public class ClickableImage {
	
	private Texture gtexture;
	private float scale;
	
	private float posx;
	private float posy;
	
	private int posxint;
	private int posyint;
	
	private int destW;
	private int destH;

    private ActionClickHandler handler;
	
	private bool enabled;
	
	private float offsetx;
	
	public ClickableImage(Texture texture, float scale, int posx, int posy, ActionClickHandler handler, bool enabled)
	{
		gtexture=texture;
		this.scale=scale;
		
		posxint=posx;
		posyint=posy;
		
		// The drawn size is the texture size times scale, truncated. A 100x50 texture at 1.5
		// becomes 150x75.
		destW=(int)(scale*texture.width);
		destH=(int)(scale*texture.height);
		
		this.handler=handler;
		
		this.enabled=enabled;
	}
	
	public int getPosX()
	{
		return posxint;
	}
	
	public int getPosY()
	{
		return posyint;
	}
	
	public void move(int x,int y)
	{
		posxint+=x;
		posyint+=y;
	}
	
	public void setXOffset(float offset)
	{
		offsetx=offset;
	}
	
	public void render()
	{
		if(!enabled)
		{
			return;
		}
		GUI.DrawTexture (new Rect (offsetx+posxint, posyint, destW,destH),
		                 gtexture, ScaleMode.ScaleToFit);
	}
	
	public float getHeight()
	{
		return destH;
	}
	
	public float getWidth()
	{
		return destW;
	}
	
	public void setHandler(ActionClickHandler handler)
	{
		this.handler=handler;
	}
	
	public void setEnabled(bool enabled)
	{
		this.enabled=enabled;
	}
	
	public bool checkClicked(float x, float y)
	{
		// All edges count as inside. A hit runs the handler and returns true, and a disabled image
		// never matches.
		if(enabled && x >= posxint && x <= posxint+destW &&
		   y >= posyint && y <= posyint+destH)
		{
			handler();
			return true;
		}
		
		return false;
	}
}
