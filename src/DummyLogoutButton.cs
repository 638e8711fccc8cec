/*
 * Logs the user out through FacebookBinding each time the assigned button is touched.
 */
using UnityEngine;

public class DummyLogoutButton : MonoBehaviour 
{
	public SpriteBorderButton facebookActionButton;

	void Start()
	{
		facebookActionButton.onTouch += FacebookButtonPressed;
	}

	private void FacebookButtonPressed(InputManager.TouchCollision _collisionInfo)
	{
		FacebookBinding.logout();
	}
}
