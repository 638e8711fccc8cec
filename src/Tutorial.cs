/*
 * The level's tutorial panel. GameMode opens it once, when the intro camera ends, and holds the
 * ride in the TUTORIAL state meanwhile. The pause and retry buttons are hidden while it shows.
 * Tapping its button hides it and hands back to GameMode.CameraIntroEnds, which, with the
 * tutorial already shown, brings back those buttons, lets the camera be dragged (MOVE_CAMERA) and
 * shows the accelerate button that starts the ride.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	public GameObject panel;
	public SpriteButton closeButton;

	void Awake()
	{
		panel.SetActive(false);
	}

	void OnEnable()
	{
		closeButton.onTouchUp += HandleCloseButtononTouchUp;
	}

	void OnDisable()
	{
		closeButton.onTouchUp -= HandleCloseButtononTouchUp;
	}

	public void Open(GenericHud _hud)
	{
		_hud.TogglePauseAndRetry(false);
		BravoTransformMethods.BravoSetActiveRecursively(panel, true);
	}

	void HandleCloseButtononTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		panel.SetActive(false);
		GameMode.GetInstance().CameraIntroEnds();
	}
}
