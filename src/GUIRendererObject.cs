/*
 * Slides an immediate-mode GUI panel horizontally on and off the screen and hands the drawing to a
 * subclass. Callers choose a direction with show, hide or hideTemporally. Each frame,
 * updateLocation moves currentX by the frame time times showingSpeed until it reaches an end, then
 * settles the state and fires the shown or hidden callback. render installs this panel's skin and
 * calls renderInternal, which draws at currentX.
 */
using UnityEngine;

public abstract class GUIRendererObject {

		protected ShowState currShowState;
		protected MultiResSkin multiResSkin;
		protected GUISkin guiSkin;
		protected float currentX;
		protected float showingSpeed = 800;
		protected ActionClickHandler onShownClbck;
		protected ActionClickHandler onHiddenClbck;
		protected float lastTimeDelta;

		public GUIRendererObject ()
		{
				currentX = Screen.width;
				calculateSpeed ();
				currShowState = ShowState.HIDDEN;
				// Falls back to 0.03 s when deltaTime is zero, as it is with a time scale of 0, so
				// the first slide still moves.
				lastTimeDelta = Time.deltaTime != 0 ? Time.deltaTime : 0.03f;		
		}

		public GUIRendererObject (MultiResSkin multiResSkin)
		{
				calculateSpeed ();
				currentX = Screen.width;
				this.multiResSkin = multiResSkin;
				currShowState = ShowState.HIDDEN;
				guiSkin = multiResSkin.getGUISkinForScreenWidth (Screen.width);	
				lastTimeDelta = Time.deltaTime != 0 ? Time.deltaTime : 0.03f;		
		}

		void calculateSpeed ()
		{
				// Replaces the field default of 800, so a full slide takes about half a second at
				// any resolution: at 1000 px wide the speed is 2000 px/s, and one 0.03 s frame
				// moves 60 px.
				showingSpeed = Screen.width * 2;
		}

		public void render ()
		{
				// GUI.skin is global GUI state, so it is set on every render before the subclass
				// draws.
				GUI.skin = guiSkin;
				renderInternal ();
		}

		public abstract void renderInternal ();

		public virtual void handleExternalPress (int posx, int posy)
		{
		}

		protected void checkPressedButton (ButtonHandled button, int posx, int posy)
		{
				if (button != null) {
						button.checkClickedExternally (posx, posy);
				}
		}

		public abstract void addRendererAction (string name, ActionClickHandler handler, bool enabled);

		protected virtual void changeLocationOnShow ()
		{
				if (currentX < 0) {
						if (Time.deltaTime != 0) {
								lastTimeDelta = Time.deltaTime;
						}
						// Reuses the last nonzero delta when this frame's delta is zero, so the
						// slide keeps moving while time is paused.
						currentX += lastTimeDelta * showingSpeed;
				}
				if (currentX >= 0) {
						currentX = 0;
						currShowState = ShowState.SHOWN;
						if (onShownClbck != null) {
								onShownClbck ();
						}
				}
		}

		protected virtual float getInitialX ()
		{
				return -Screen.width;
		}

		protected virtual void changeLocationOnHide ()
		{
				if (currentX > -Screen.width) {
						if (Time.deltaTime != 0) {
								lastTimeDelta = Time.deltaTime;
						}
						currentX -= lastTimeDelta * showingSpeed;
				}
				// A temporary hide ends in HIDDEN_TEMPORALY without calling the hidden callback,
				// and isHidden stays false for that state.
				if (currentX <= -Screen.width) {
						currentX = -Screen.width;
						if (currShowState == ShowState.HIDDING) {
								currShowState = ShowState.HIDDEN;
								if (onHiddenClbck != null) {
										onHiddenClbck ();
								}
						} else if (currShowState == ShowState.HIDDING_TEMPORALY) {
								currShowState = ShowState.HIDDEN_TEMPORALY;
						}
				}
		}

		/// <summary>
		/// Mirror of changeLocationOnShow for a panel entering from the right edge. It uses
		/// Time.deltaTime directly, so a zero delta leaves the panel in place, and it fires no
		/// callback.
		/// </summary>
		protected virtual void changeLocationOnShowRight ()
		{
				if (currentX > 0) {
						currentX -= Time.deltaTime * showingSpeed;
				}
				if (currentX <= 0) {
						currentX = 0;
						currShowState = ShowState.SHOWN;
				}
		}

		protected virtual float getInitialXRight ()
		{
				return Screen.width;
		}

		protected virtual void changeLocationOnHideRight ()
		{
				if (currentX < Screen.width) {
						currentX += Time.deltaTime * showingSpeed;
				}
				if (currentX >= Screen.width) {
						currentX = Screen.width;
						if (currShowState == ShowState.HIDDING) {
								currShowState = ShowState.HIDDEN;
						} else if (currShowState == ShowState.HIDDING_TEMPORALY) {
								currShowState = ShowState.HIDDEN_TEMPORALY;
						}
				}
		}

		public virtual void updateLocation ()
		{
				if (currShowState == ShowState.SHOWING) {
						changeLocationOnShow ();
						update ();
				} else if (currShowState == ShowState.HIDDING || currShowState == ShowState.HIDDING_TEMPORALY) {
						changeLocationOnHide ();
						update ();
				}
		}

		public void show ()
		{
				currShowState = ShowState.SHOWING;
				currentX = getInitialX ();
		}

		public void hide ()
		{
				// hide keeps currentX, so the panel slides back from wherever it is, while show
				// always restarts from the left edge.
				currShowState = ShowState.HIDDING;
		}
	
		public void hideTemporally ()
		{
				currShowState = ShowState.HIDDING_TEMPORALY;
		}

		public bool isHidden ()
		{
				return currShowState == ShowState.HIDDEN;
		}

		protected virtual void update ()
		{
				//to override
		}

		public virtual void initForShowing ()
		{
				//to override
		}

		public void setOnShownCallback (ActionClickHandler handler)
		{
				onShownClbck = handler;
		}

		public void setOnHiddenCallback (ActionClickHandler handler)
		{
				onHiddenClbck = handler;
		}

		protected void renderLabelWithShadow (float x, float y, float width, float height, string textToRender)
		{
				float shadowX = 3.0f;
				float shadowY = 3.0f;
				// The shadow is drawn first, offset 3 px, so the white text lands on top;
				// contentColor is left white afterwards rather than restored.
				GUI.contentColor = new Color (0, 0, 0, 0.9f);
				GUI.Label (new Rect (x + shadowX, y + shadowY, width, height), textToRender);
				GUI.contentColor = new Color (1, 1, 1, 1);
				GUI.Label (new Rect (x, y, width, height), textToRender);
		}

		protected enum ShowState
		{
				SHOWING,
				SHOWN,
				HIDDING,
				HIDDEN,
				HIDDING_TEMPORALY,
				HIDDEN_TEMPORALY
		}
}
