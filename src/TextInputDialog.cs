/*
 * Draws a dialog with a message, an upper-case text field of at most 12 characters, and two
 * buttons. It uses immediate-mode GUI, so it must be called on every GUI pass. The yes button
 * passes the typed text to onYes, and the no button calls onNo.
 */
using System;
using UnityEngine;

	
	public class TextInputDialog:IntroInfo
	{

	protected DataExportHandler onYes;
	protected ActionClickHandler onNo;
	protected string yesStr = "YES", noStr = "NO";

	protected string inputedString = string.Empty;
	
	public TextInputDialog (DataExportHandler onYesHandler, ActionClickHandler onNoHandler,
		                   MultiResSkin multiResSkin, string messageText):base(multiResSkin, messageText)
	{
		onYes = onYesHandler;
		onNo = onNoHandler;
		// The margin scales with screen height, for example 0.02 × 500 = 10 pixels.
		defMargin = 0.02f * Screen.height;
	}

	public TextInputDialog (string yesLabel, string noLabel, DataExportHandler onYesHandler, ActionClickHandler onNoHandler,
		MultiResSkin multiResSkin, string messageText):this(onYesHandler,onNoHandler, multiResSkin, messageText)
	{

			yesStr = yesLabel;
			noStr = noLabel;
	}
	/// <summary>
	/// This is virtual so that subclasses can replace the area between the box top and the buttons.
	/// </summary>
	protected virtual void renderContent(float xloc)
	{

		GUI.Label (new Rect (xloc, topMargin * Screen.height, widthPerc * Screen.width, boxHeight / 2),  message);
		float inputWidth = (widthPerc * Screen.width / 3) * 2;
		// This centres a field two thirds as wide as the box; with a box 600 pixels wide, the
		// field is 400 wide and offset by 100.
		float inputXloc = xloc + (widthPerc * Screen.width / 2 - inputWidth / 2);
		// The returned string replaces the stored one, so text typed earlier persists between
		// frames.
		inputedString = GUI.TextField (new Rect (inputXloc, topMargin * Screen.height + boxHeight / 2, inputWidth, labelHeight / 4), inputedString, 12);
		//force upper string
		inputedString = inputedString.ToUpper ();
	}
	
	public override void renderInternal ()
	{

		float xloc = currentX + (Screen.width - widthPerc * Screen.width) / 2;
		// Three margins (left, middle and right) are removed and the rest is split in two. For
		// example, (600 - 30) / 2 = 285.
		float singleButtonWidth = (widthPerc * Screen.width - (3 * defMargin)) / 2;

		GUI.Box (new Rect (xloc, topMargin * Screen.height, widthPerc * Screen.width, boxHeight), string.Empty);
		
		renderContent (xloc);
		if (GUI.Button (new Rect (xloc + defMargin, buttonLocY, singleButtonWidth, buttonHeight), yesStr)) {
			// This fires on the frame the button is clicked, once per click.
			onYes (inputedString);
		}
		if (GUI.Button (new Rect (xloc + singleButtonWidth + (2 * defMargin), buttonLocY, (widthPerc * Screen.width - (3 * defMargin)) / 2, buttonHeight), noStr)) {
			onNo ();	
		}
	}
		
	public override void addRendererAction (string name, ActionClickHandler handler, bool enabled)
	{	
	
	}
	}
