/*
 * Opens the Facebook app-request dialog with a localized message and title, limited to people not
 * yet using the app, and logs an analytics event through BravoFlurry.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookInvite : FacebookCommonButton 
{
	public string inviteMsgKey;
	public string title;
	
	protected override void Start ()
	{
		base.Start ();
	}
	
	protected override void FacebookButtonPressed (InputManager.TouchCollision _collisionInfo)
	{
		var data = new Dictionary<string, string>();
		data.Add("app_id", BravoFacebookManager.Instance.facebookAppId);
		data.Add( "message", LocalizationManager.getInstance().GetText(inviteMsgKey));
		data.Add( "title", LocalizationManager.getInstance().GetText(title));
		data.Add( "filters", "['app_non_users']");
		FacebookAndroid.showDialog("apprequests", data);
		BravoFlurry.LogEvent("FacebookInvite", false);
	}
}
