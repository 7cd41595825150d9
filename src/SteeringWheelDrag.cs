/*
 * Turns touch or mouse drags on an on-screen steering wheel into a clamped steering angle, and
 * springs the wheel back to zero when it is released. Each frame, handleSteeringWheel first reads
 * input and then eases the angle back if no finger holds the wheel. A press on the wheel records
 * the start pointer angle and wheel angle. Moves then set the angle from those start values, and a
 * release or a drag off the wheel clears the hold. steeringWheelFingerId is the shared state: -1
 * means free, and the mouse path uses 1.
 */
using UnityEngine;

public class SteeringWheelDrag:SteeringWheel
{
	/// <summary>
	/// Pointer angle around the wheel centre at drag start; it is not updated during the drag.
	/// </summary>
	protected float prevAngle;

	/// <summary>
	/// Wheel angle at drag start; moves add the pointer's total rotation to it.
	/// </summary>
	protected float dragStartAngle;

	protected Vector2 prefSteeringWheelTouchPosition = Vector2.zero;

	protected int steeringWheelFingerId = -1;

	/// <summary>
	/// Spring-back rate; at 60 fps the lerp factor is 6/60 = 0.1, so 100 degrees becomes 90 in one
	/// frame.
	/// </summary>
	protected float wheelBackFactor = 6f;

	private float maxTurnAngle = 120f;

	protected override void handleSteeringWheel ()
	{
		getCurrentInputAngleDrag ();
		updateWheelPositionWhenUp ();
	}

	protected void handleTouchUp ()
	{
		if (steeringWheelFingerId != -1) {
			steeringWheelFingerId = -1;
			prefSteeringWheelTouchPosition = Vector2.zero;
			// Keeps the current angle as the base, so an immediate new drag starts from where the
			// wheel is.
			dragStartAngle = currentAngle;
		}
	}

	protected void updateWheelPositionWhenUp ()
	{
		if (steeringWheelFingerId == -1) {
			// Mathf.Lerp clamps its factor to 1, so a long frame snaps the wheel to 0 instead of
			// overshooting.
			currentAngle = Mathf.Lerp (currentAngle, 0f, wheelBackFactor * Time.deltaTime);
		}
	}

	protected void handleSteeringWheelDragStart (Vector2 touchPosition, int fingerId)
	{
		prefSteeringWheelTouchPosition = touchPosition;
		// Input y grows upward, so it is flipped to top-down screen space before taking the angle.
		prefSteeringWheelTouchPosition.y = Screen.height - prefSteeringWheelTouchPosition.y;
		prevAngle = getAngleFromPositions (wheelLocation, prefSteeringWheelTouchPosition);
		if (prevAngle < -180) {
			// Folds the angle back into range, for example -200 becomes 160.
			prevAngle = 360 + prevAngle;
		}
		dragStartAngle = currentAngle;
		steeringWheelFingerId = fingerId;

	}

	protected void handleTouchMoved (Vector2 touchPosition)
	{
		touchPosition.y = Screen.height - touchPosition.y;
		float curAngle = getAngleFromPositions (wheelLocation, touchPosition);
		if (curAngle < -180) {
			curAngle = 360 + curAngle;
		}
		
		float deltaAngle = curAngle - prevAngle;
		
		// For example, a start angle of 10, prevAngle of 30 and curAngle of 80 gives 60. The
		// result is then clamped to ±120.
		currentAngle = dragStartAngle + deltaAngle;
		
		if (currentAngle > maxTurnAngle) {
			currentAngle = maxTurnAngle;
		} else if (currentAngle < -maxTurnAngle) {
			currentAngle = -maxTurnAngle;
		}

	}

	protected void getCurrentInputAngleDrag ()
	{
		if (gameManager.hasMultitouch ()) {
			for(int t=0; t<Input.touchCount; t++) {
				// The loop stops at the first touch it handles, so at most one touch changes the
				// wheel per frame.
				if (Input.GetTouch (t).phase == TouchPhase.Began) {
					posInverted = Input.GetTouch (t).position;
					if (isOnTheSteeringWheel (posInverted)) {
						handleSteeringWheelDragStart (posInverted, Input.GetTouch (t).fingerId);
						break;
					}
				} else if (Input.GetTouch (t).phase == TouchPhase.Moved) {

					posInverted = Input.GetTouch (t).position;
					// A zero position means no drag is active, because handleTouchUp resets it.
					if (prefSteeringWheelTouchPosition != Vector2.zero) {

						if (steeringWheelFingerId == Input.GetTouch (t).fingerId) {
							if (isOnTheSteeringWheel (posInverted)) {
								handleTouchMoved (posInverted);
								break;
							} else {
								handleTouchUp ();
								break;
							}
						}
					}
					//handle restart if not initialized
					if (steeringWheelFingerId == -1 && isOnTheSteeringWheel (posInverted)) {
						handleSteeringWheelDragStart (posInverted, Input.GetTouch (t).fingerId);
						break;
					}
						
				} else if (Input.GetTouch (t).phase == TouchPhase.Ended) {
					if (steeringWheelFingerId != -1 && steeringWheelFingerId == Input.GetTouch (t).fingerId) {
						handleTouchUp ();
						break;
					}
				}
			}
		} else {
			if (Input.GetMouseButtonDown (0)) {
				posInverted = Input.mousePosition;
				if (isOnTheSteeringWheel (posInverted)) {
					handleSteeringWheelDragStart (posInverted, 1);
				}
				
			} else if (Input.GetMouseButton (0)) {
				posInverted = Input.mousePosition;
				if (isOnTheSteeringWheel (posInverted)) {
					// A press that started off the wheel, or came back onto it, takes the wheel first.
					if (steeringWheelFingerId == -1) {
						handleSteeringWheelDragStart (posInverted, 1);
					}
					handleTouchMoved (posInverted);
				} else {
					if (steeringWheelFingerId != -1) {
						handleTouchUp ();
					}
				}
			} else if (Input.GetMouseButtonUp (0)) {
				if (steeringWheelFingerId != -1) {
					handleTouchUp ();
				}
			}
		}
	}
}
