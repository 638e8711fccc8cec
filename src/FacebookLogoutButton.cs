/*
 * Logout button shown only while logged in. On touch it logs out through the plugin, calls
 * FacebookManager's logout callback directly so listeners update at once, and logs an analytics
 * event.
 */
using UnityEngine;

public class FacebookLogoutButton : FacebookCommonButton 
{
	protected override void Start ()
	{
		base.Start ();
	}
	
	protected override void FacebookButtonPressed (InputManager.TouchCollision _collisionInfo)
	{
		FacebookAndroid.logout();
		((FacebookManager) FindObjectOfType(typeof(FacebookManager))).facebookDidLogout(string.Empty);
		BravoFlurry.LogEvent("FacebookLogout", false);
	}
	
	protected override void LoginSucceed()
	{
		base.LoginSucceed ();
	}
	
	protected override void LogoutSucceed()
	{
		base.LogoutSucceed ();
	}
}
