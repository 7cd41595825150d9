/*
 * Draws a corner minimap. Awake turns the fractional layout into pixels. World X/Z positions
 * between two marker transforms are mapped onto the map box. Active collectables become 2×2 white
 * dots baked into a transparent texture, which is stretched over the box. The player car is drawn
 * each frame as an icon rotated by its yaw. initMapPoints must run after Awake and after
 * collectableEngine's array is filled, because prepareTexture indexes the lists it builds.
 */
using UnityEngine;
using System.Collections;

public class CollectableMap : MonoBehaviour
{
		public float xGuiLocPercentage = 0.8f;
		public float yGuiLocPercentage = 0.8f;
		public float wPercentage = 0.2f;
		public float hPercentage = 0.2f;
		public Transform minPositionPoint;
		public Transform maxPositionPoint;
		private Vector3 minLocation;
		private Vector3 maxLocation;
		public CollectableContainer collectableEngine;
		private GameObject playerCar;
		private Vector3 playerPos = Vector2.zero;
	  private ArrayList collectableObjects;
		private Rect[] objectsToRender;
		private float areaWidth;
		private float areaHeight;
		private float pointHeightPerc = 0.02f;
		private float pointHeightPercHalf = 0.02f;
		public GUITexture collectablePointTexture;
		public Texture carPointTexture;

		private Rect mapRect;
		private int ind;
		private GUISkin currentSkin;
		public MultiResSkin multiSkin;
		
		private Rect playerPosRect;
		private float angle;

		private float defMargin = 0.03f;
		private Texture2D tempTexture;
		private Color32[] clearPixels;

		private bool hasAdvert;
	
		private void Awake() {
				if (hasAdvert) {
					yGuiLocPercentage += 0.1f;
				}
				// These fields are converted from screen fractions to pixels in place, so this
				// must run only once; on a 1000×600 screen the box is at (800, 480) and is
				// 200×120.
				hPercentage *= Screen.height;
				wPercentage *= Screen.width;
				xGuiLocPercentage *= Screen.width;
				yGuiLocPercentage *= Screen.height;
				pointHeightPerc *= Screen.height;
				pointHeightPercHalf = pointHeightPerc / 2;

				minLocation = minPositionPoint.position;
				maxLocation = maxPositionPoint.position;
				areaWidth = maxLocation.x - minLocation.x;
				// World Z, not Y, is the map's vertical axis.
				areaHeight = maxLocation.z - minLocation.z;	
				defMargin *= Screen.height;
				currentSkin = multiSkin.getGUISkinForScreenWidth(Screen.width);
					
		}

		public void setPointsPositions() {
				collectableObjects = new ArrayList ();
				objectsToRender = new Rect[collectableEngine.collectablesArray.Length];
				for (int i = 0; i < collectableEngine.collectablesArray.Length; i++) {
					Collectable collectable = collectableEngine.collectablesArray [i].GetComponentInChildren<Collectable> ();
					// The list gets an entry even when the component is null, so its indices stay
					// aligned with objectsToRender; null slots keep a default Rect.
					collectableObjects.Add (collectable);
					if (collectable == null) continue;
					Vector2 guiPosition = scaleToGUI (collectable.transform.position);
					// Positions are stored relative to the map box's top-left corner, which is the
					// pixel space of the dot texture.
					objectsToRender [i] = new Rect (guiPosition.x - xGuiLocPercentage, guiPosition.y - yGuiLocPercentage, pointHeightPercHalf, pointHeightPercHalf);	
				}
		}

		public void initMapPoints() {
				Debug.Log("Initiating MAP POINTS");
				playerCar = GameObject.FindWithTag ("Player");
				if (playerCar != null) {
					Debug.Log("Player car found");
					Debug.Log(playerCar.transform.position);
				}
				mapRect = new Rect (xGuiLocPercentage, yGuiLocPercentage, wPercentage, hPercentage);
				setPointsPositions ();
				prepareTexture();
		}
	
		private Vector2 scaleToGUI(Vector3 pos) {
				// Margins inset both axes, and Z is flipped so larger Z is higher on screen; with
				// the 1000×600 example (margin 18), min X maps to 818 and max X to 982, while min
				// Z maps to y 582 and max Z to y 498.
				return new Vector2 (xGuiLocPercentage + defMargin + ((pos.x - minLocation.x) / areaWidth) * (wPercentage - 2 * defMargin), yGuiLocPercentage + hPercentage - ((pos.z - minLocation.z) / areaHeight) * (hPercentage - 2 * defMargin) - defMargin);
		}

		private void Update() {
				if (playerCar == null) {
					playerCar = GameObject.FindWithTag ("Player");
				}
				if (playerCar != null) {
					playerPos = scaleToGUI (playerCar.transform.position);
					playerPosRect = new Rect (playerPos.x - pointHeightPercHalf, playerPos.y - pointHeightPercHalf, pointHeightPerc, pointHeightPerc);
					angle = playerCar.transform.rotation.eulerAngles.y;
				}
		}


		private void OnGUI() {
				GUI.depth = 1;
				GUI.skin = currentSkin;
				// An empty box serves as the frame; the dot texture is drawn over it.
				GUI.Box(mapRect, string.Empty);
				if (objectsToRender != null) {
					renderCollectablesMap();
				}
				if (playerCar != null) {
					renderPlayerCar();
				}
				
		}

		private void prepareTexture() {
				int textureWidth = (int)wPercentage;
				int textureHeight = (int)hPercentage;
				// The texture and the transparent buffer are created on the first call only, sized
				// to the truncated box size, and are reused by later refreshes.
				if (tempTexture == null) {
					tempTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.ARGB32, false);		
					clearPixels = new Color32[textureWidth * textureHeight];
					for (long i = 0; i < clearPixels.Length;i++) {
						clearPixels[i] = Color.clear;
					}
				}
				// Each refresh starts from a copy of the clear buffer, so collectables that are no
				// longer active lose their dots.
				Color32[] pixels = new Color32[clearPixels.Length];
				System.Array.Copy(clearPixels, pixels, clearPixels.Length);
				int tempArrayLength = pixels.Length;
				for (ind = 0; ind < objectsToRender.Length;ind++) {
						Collectable collectable = (Collectable)collectableObjects[ind];
						if (collectable != null && collectable.isObjectActive()) {
							// Texture rows count from the bottom while GUI y counts from the top,
							// so the row is flipped with textureHeight - y.
							int onePixelIndex = (textureHeight - (int)objectsToRender[ind].y) * textureWidth + (int)objectsToRender[ind].x;
							// Example: width 200, height 120, dot at (50, 30) gives
							// (120−30)·200+50 = 18050, plus its right neighbour and the row above;
							// indices at or past the array end, as row 120 from y 0, are skipped.
							int onePixelXIndex = onePixelIndex + 1;
							int onePixelYIndex = onePixelIndex + textureWidth;
							int onePixelXYIndex = onePixelYIndex + 1;
							if (onePixelIndex < tempArrayLength) {
								pixels[onePixelIndex] = Color.white;
							}
							if (onePixelXIndex < tempArrayLength) {
								pixels[onePixelXIndex] = Color.white;
							}
						
							if (onePixelYIndex < tempArrayLength) {
								pixels[onePixelYIndex] = Color.white;
							}
						
							if (onePixelXYIndex < tempArrayLength) {
								pixels[onePixelXYIndex] = Color.white;
							}
						}
				}
				tempTexture.SetPixels32(pixels);
				tempTexture.Apply();
		}
		
		/// <summary>
		/// Redraws dots for the current active states; positions from setPointsPositions are not
		/// recomputed.
		/// </summary>
		public void refreshPoints() {
			prepareTexture();
		}
		
		private void renderScaledPoints() {
				if (tempTexture != null) {
					GUI.DrawTexture(mapRect, tempTexture);
				}
		}

		private void renderPlayerCar() {
				// The rotation by the car's yaw pivots on the dot centre and is undone right
				// after, so later GUI calls are not rotated.
				GUIUtility.RotateAroundPivot (angle, playerPos);
				GUI.DrawTexture (playerPosRect, carPointTexture);
				GUIUtility.RotateAroundPivot (-angle, playerPos);	
		}

		private void renderCollectablesMap() {
				renderScaledPoints ();
		}
	
}
