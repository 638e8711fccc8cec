/*
 * The touches of the current frame. With no finger on the screen the mouse stands for finger 0: it
 * begins on the frame the left button goes down, moves or stays while the button is held, and ends
 * on the frame it goes up. Its movement is measured from where it was on the frame before, so every
 * reader in a frame sees the same phase.
 */
using UnityEngine;

public static class InputHandler
{
	private static Touch[] mouseTouches = new Touch[1];
	private static int mouseTouchCount;
	private static Vector2 previousMousePosition;
	private static Vector2 frameMousePosition;
	private static int mouseFrame = -1;

	public static int TouchCount
	{
		get
		{
			if (Input.touchCount > 0)
			{
				return Input.touchCount;
			}
			UpdateMouse();
			return mouseTouchCount;
		}
	}

	public static Touch[] Touches
	{
		get
		{
			if (Input.touchCount > 0)
			{
				return Input.touches;
			}
			UpdateMouse();
			return mouseTouches;
		}
	}

	private static void UpdateMouse()
	{
		if (mouseFrame != Time.frameCount)
		{
			mouseFrame = Time.frameCount;
			previousMousePosition = frameMousePosition;
			frameMousePosition = Input.mousePosition;
		}

		Touch touch = new Touch();
		touch.fingerId = 0;
		touch.tapCount = 1;
		touch.position = Input.mousePosition;
		touch.deltaPosition = touch.position - previousMousePosition;
		mouseTouchCount = 1;

		if (Input.GetMouseButtonDown(0))
		{
			touch.phase = TouchPhase.Began;
			touch.deltaPosition = Vector2.zero;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			touch.phase = TouchPhase.Ended;
		}
		else if (Input.GetMouseButton(0))
		{
			touch.phase = (touch.deltaPosition == Vector2.zero) ? TouchPhase.Stationary : TouchPhase.Moved;
		}
		else
		{
			mouseTouchCount = 0;
		}
		mouseTouches[0] = touch;
	}
}
