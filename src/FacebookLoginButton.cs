/*
 * Button shown only while logged out; touching it requests the manager's read and write
 * permissions together in one login. After a login it hides itself and waits for a logout, which
 * shows it again; each state swaps the event subscriptions.
 */
using System;
using UnityEngine;

public class FacebookLoginButton : MonoBehaviour
{
	public SpriteBorderButton loginButton;

	void Start()
	{
		if (BravoFacebookManager.IsLogged)
		{
			LoginSucceeded();
		}
		else
		{
			LogoutSucceeded();
		}
	}
	
	void OnEnable()
	{
		// On platforms other than Android, iPhone and the desktop editors, the button stays
		// hidden.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer
			&& Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
			gameObject.SetActive(false);
			return;
		}
	}

	private void LoginButtonPressed(InputManager.TouchCollision _collisionInfo)
	{
		// With three read permissions and one write permission, the array holds four: read in
		// slots 0 to 2 and write in slot 3.
		var requiredPermissionsLength = BravoFacebookManager.Instance.readPermissions.Length + BravoFacebookManager.Instance.writePermissions.Length;
		string[] requiredPermissions = new string[requiredPermissionsLength];
		Array.Copy(BravoFacebookManager.Instance.readPermissions, requiredPermissions, BravoFacebookManager.Instance.readPermissions.Length);
		Array.Copy(BravoFacebookManager.Instance.writePermissions, 0, requiredPermissions, BravoFacebookManager.Instance.readPermissions.Length , BravoFacebookManager.Instance.writePermissions.Length);
		FacebookAndroid.loginWithRequestedPermissions(requiredPermissions);
		BravoFlurry.LogEvent("FacebookLogin", false);
		
		//EDITOR
		if (Application.isEditor)
		{
			((FacebookManager) FindObjectOfType(typeof(FacebookManager))).facebookReauthorizationWithPublishPermissionsSucceeded(string.Empty);
			((BravoFacebookManager) FindObjectOfType(typeof(BravoFacebookManager))).SetAllInfoReady();
		}
	}
	
	public void LoginSucceeded()
	{
		loginButton.onTouch -= LoginButtonPressed;
		
		FacebookManager.loggedOutEvent += LogoutSucceeded;
		FacebookManager.loginSucceededEvent -= LoginSucceeded;
		
		gameObject.SetActive(false);
	}
	
	public void LogoutSucceeded()
	{
		loginButton.onTouch += LoginButtonPressed;

		FacebookManager.loggedOutEvent -= LogoutSucceeded;
		FacebookManager.loginSucceededEvent += LoginSucceeded;
		
		gameObject.SetActive(true);
	}
	
	void OnDestroy()
	{
		loginButton.onTouch -= LoginButtonPressed;
		
		FacebookManager.facebookReauthorizationWithPublishPermissionsSucceededEvent -= LoginSucceeded;
		FacebookManager.loggedOutEvent -= LogoutSucceeded;
		FacebookManager.loginSucceededEvent -= LoginSucceeded;
	}
}
