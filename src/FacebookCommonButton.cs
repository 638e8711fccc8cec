/*
 * Base class for buttons shown only while the user is logged in to Facebook. Start picks the
 * starting state from BravoFacebookManager.IsLogged. LoginSucceed shows the object and hooks the
 * touch handler and the logout event. LogoutSucceed hides it and waits for a login or a publish
 * reauthorization. Subclasses supply the touch action.
 */
using UnityEngine;

public abstract class FacebookCommonButton : MonoBehaviour 
{
	public SpriteBorderButton facebookActionButton;
	protected abstract void FacebookButtonPressed(InputManager.TouchCollision _collisionInfo);
	
	protected virtual void Start()
	{
		if (!BravoFacebookManager.IsLogged)
		{
			LogoutSucceed();
		}
		else
		{
			LoginSucceed();
		}
	}
	
	void OnEnable()
	{
		// On platforms other than Android, iPhone and the Mac and Windows editors, the button
		// stays hidden.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer
			&& Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
			gameObject.SetActive(false);
			return;
		}
	}

	protected virtual void LoginSucceed()
	{
		gameObject.SetActive(true);
		facebookActionButton.onTouch += FacebookButtonPressed;
		
		FacebookManager.loggedOutEvent += LogoutSucceed;
		FacebookManager.loginSucceededEvent -= LoginSucceed;
	}
	
	protected virtual void LogoutSucceed()
	{
		gameObject.SetActive(false);
		facebookActionButton.onTouch -= FacebookButtonPressed;
		
		FacebookManager.loggedOutEvent -= LogoutSucceed;
		FacebookManager.facebookReauthorizationWithPublishPermissionsSucceededEvent += LoginSucceed;
		FacebookManager.loginSucceededEvent += LoginSucceed;
	}
	
	/// <summary>
	/// Removes every static event subscription, so a destroyed button is no longer called.
	/// </summary>
	void OnDestroy()
	{
		facebookActionButton.onTouch -= FacebookButtonPressed;
		
		FacebookManager.loggedOutEvent -= LogoutSucceed;
		FacebookManager.facebookReauthorizationWithPublishPermissionsSucceededEvent -= LoginSucceed;
		FacebookManager.loginSucceededEvent -= LoginSucceed;
	}
}
