/*
 * Options page for choosing a steering method, with a sensitivity slider under the button grid.
 * The constructor replaces the base grid with one whose bottom margin is raised by sliderHeight to
 * make room for the slider. updateEnableState greys out the button of the active steering method.
 * The slider shows the stored sensitivity times 10 on a 1 to 10 range and writes the value back
 * each frame.
 */
using UnityEngine;

public class ControlsRenderer : OptionsRenderer {
	protected GameManagerScript gameManager;

	protected float sensitivityModifier = 10;
	protected float sliderHeight = 0.15f;
	protected float sliderWidth;

	protected float defMargin = 0.01f;

	MenuScript menuScript;
	public ControlsRenderer(GameManagerScript gm,MultiResSkin multiResSkin,string caption,int cols,int rows,float topMargin,float leftMargin,float bottomMargin) : base(multiResSkin,caption,cols,rows,topMargin,leftMargin,bottomMargin){
		gameManager = gm;

		// Converted from a fraction of screen height to pixels.
		defMargin *= Screen.height;

		//super class has initialized
		buttonsGrid = new ButtonsGrid(cols,rows,marginLeftPercentage,topMarginPercentage + optionsPercentHeight,marginBottomPercentage + sliderHeight);
		// The slider matches the width of the shrunk grid.
		sliderWidth = buttonsGrid.getWidth ();
	}

	public void updateEnableState(){
		SteeringMethod saM =  gameManager.getSteeringMethod();

		//there is no input 0
		buttonsGrid.setButtonEnabled(1,!(saM == SteeringMethod.ARROWS));
		// Buttons 1 to 4 map to arrows, steering wheel, G-sensor and tilt; the active one is
		// disabled.
		buttonsGrid.setButtonEnabled(2,!(saM == SteeringMethod.STEERING_WHEEL));
		buttonsGrid.setButtonEnabled(3,!(saM == SteeringMethod.GSENSOR));
		buttonsGrid.setButtonEnabled(4,!(saM == SteeringMethod.TILT));
	}
	
	//will render output parents method
	public override void renderInternal (){
		base.renderInternal ();
		renderSensitivitySlider ();
	}
	protected void renderSensitivitySlider(){
		float sens = gameManager.getCurrentControlSensitivity();

		// Stored values 0.1 to 1 appear on the slider as 1 to 10, e.g. 0.5 shows as 5.
		sens *= sensitivityModifier;

		Rect sliderRect = new Rect(
			currentX + marginLeftPercentage * Screen.width,
		                           Screen.height * (1f - marginBottomPercentage - sliderHeight) - defMargin,
		                           sliderWidth,sliderHeight * Screen.height);

		GUI.enabled = true;
		GUI.Box (sliderRect,"Sensitivity:");

		Rect subRect = new Rect(sliderRect.x + 0.1f * sliderWidth  ,sliderRect.y + sliderRect.height / 2f,0.8f * sliderRect.width,sliderRect.height / 2f);

		sens = GUI.HorizontalSlider(subRect,sens,1,10);

		sens /= sensitivityModifier;

		if(sens != 0){
			// Written back on every frame the slider is drawn, whether or not it moved.
			gameManager.setCurrentControlSensitivity(sens);
		}

	}




}
