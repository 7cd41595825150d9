/*
 * Draws a row of "<", a page counter and ">" inside a fixed area and keeps a zero-based current
 * page that wraps at both ends. The width is split into two switch buttons and a counter one and a
 * half times as wide. render and checkExternalPress test the same rectangles, and every page
 * change is reported to the listener with the new page and the page count.
 */
using UnityEngine;

public class PagingControl {
	  private int currentPage;
	  private int allPages;
	  private Rect area;
	  private int switchWidth;
	  private int numberWidth;
	  private int numberHeight;
	  private int numberTopMargin;
	  private MultiResSkin multiSkin;
	  private GUISkin currentSkin;
	  private PagingListener pageChangeListener;
	  private float centerWidthAsp = 1.5f;
	  private float buttonsHeightAsp = 1.2f;

	  public PagingControl(int allPages, Rect area, MultiResSkin multiSkin){
	    this.allPages = allPages;
	    this.currentPage = 0; 
	    this.area = area; 
	    // For a 350 px wide area, switchWidth = 350 / 3.5 = 100 and numberWidth = 150, so the
	    // three parts fill the width exactly.
	    switchWidth = (int)(area.width/(centerWidthAsp+2));
	    numberWidth = (int)(centerWidthAsp*switchWidth);
	    numberHeight = (int)(area.height/buttonsHeightAsp);
	    // Centres the counter vertically: a height of 60 gives numberHeight 50 and a 5 px top
	    // margin.
	    numberTopMargin = (int)((area.height-numberHeight)/2);
	    this.multiSkin = multiSkin; 
	    currentSkin = multiSkin.getGUISkinForScreenWidth(Screen.width);
	  }
	  
	  public void setPageChangeListener(PagingListener listener){
		this.pageChangeListener = listener;
	  }
	  
	  public void setX(float x){
		this.area.x = x;
	  }
	  
	  public void render(){
	    GUI.skin = currentSkin;
		int xLoc = (int)area.x; 
	    if (GUI.Button (new Rect (xLoc, area.y, switchWidth, area.height), "<")) {
	       changePage(currentPage-1);
	    }
	    xLoc+=switchWidth;
		renderLabelWithShadow(xLoc, area.y+numberTopMargin, numberWidth, numberHeight, "" + (currentPage+1) + "/" + allPages);
		 xLoc+=numberWidth;
	    if (GUI.Button (new Rect (xLoc, area.y, switchWidth, area.height), ">")) {
	      changePage(currentPage+1);
	    }
	  }
	
	 /// <summary>
	 /// Takes GUI coordinates and uses inclusive bounds; it skips the counter between the two
	 /// buttons.
	 /// </summary>
	 public void checkExternalPress(int x, int y){
	    int xLoc = (int)area.x;
		if (x>= xLoc && x <= xLoc+switchWidth && y >= area.y && y <= area.y+area.height) {
			changePage(currentPage-1);
	    }
	    xLoc+=switchWidth;
		xLoc+=numberWidth;
	    if (x>= xLoc && x <= xLoc+switchWidth && y >= area.y && y <= area.y+area.height) {
	      changePage(currentPage+1);
	    }
	 }
	  
	public void setPagesNumber(int pagesNumber){
		this.allPages = pagesNumber;
		// Setting a new page count always returns to the first page and notifies the listener.
		changePage(0);
	}
	
	  private void changePage(int page){
	    this.currentPage = page;
	    // Wraps around: "<" on page 0 of 5 goes to page 4, and ">" on page 4 goes back to 0.
	    if(currentPage < 0){
	      currentPage = allPages-1;
	    }
	    if(currentPage >= allPages){
	      currentPage = 0;
	    }
	    if(pageChangeListener!=null){
	      pageChangeListener.onPageChanged(currentPage, allPages);
	    }
  	}
	
	protected void renderLabelWithShadow(float x, float y, float width, float height, string textToRender){
		float shadowX = 2.5f;
		float shadowY = 2.5f;
		GUI.contentColor = new Color(0,0,0,0.9f);
		GUI.Label(new Rect(x + shadowX, y + shadowY, width, height), textToRender );
		GUI.contentColor = new Color(1,1,1,1);
		GUI.Label(new Rect(x, y, width, height), textToRender );
	}
	
}
