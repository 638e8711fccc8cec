/*
 * A share button that opens a Facebook feed dialog when pressed. The dialog carries a store link
 * chosen by platform, a name, a picture, a localized caption and a description. The press also
 * logs a PostScores analytics event and subscribes to the dialog's three result events. Each
 * result handler removes all three subscriptions, so whichever event fires first detaches them.
 * Only a completed dialog sets the saved postedOnfacebook flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacebookPost : FacebookCommonButton
{
	public string postMessage;

	public string linkName;

	public string iTunesStoreGameLink;

	public string androidStoreGameLink;

	public string imageUrl;

	public string title;

	protected override void FacebookButtonPressed(InputManager.TouchCollision _collisionInfo)
	{
		// On a platform that is neither Android nor iPhone, the link stays null and only an error
		// is logged. The dialog is still shown.
		string linkGame = null;
		if (Application.platform == RuntimePlatform.Android)
		{
			linkGame = androidStoreGameLink;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			linkGame = iTunesStoreGameLink;
		}
		else
		{
			Debug.LogError("You must add an store for the new platform: " + Application.platform);
		}
		Dictionary<string, string> postData = new Dictionary<string, string>
		{
			{
				"link",
				linkGame
			},
			{
				"name",
				linkName
			},
			{
				"picture",
				imageUrl
			},
			{
				"caption",
				LocalizationManager.getInstance().GetText(title)
			},
			{
				"description",
				postMessage
			}
		};
		FacebookAndroid.showDialog("stream.publish", postData);
		BravoFlurry.LogEvent("PostScores", false);
		FacebookManager.dialogCompletedEvent += DialogCompletedOK;
		FacebookManager.dialogDidNotCompleteEvent += DialogDidNotCompleted;
		FacebookManager.dialogFailedEvent += DialogDidNotCompletedError;
	}

	public void DialogCompletedOK()
	{
		FacebookManager.dialogCompletedEvent -= DialogCompletedOK;
		FacebookManager.dialogDidNotCompleteEvent -= DialogDidNotCompleted;
		FacebookManager.dialogFailedEvent -= DialogDidNotCompletedError;
		// The game is saved only the first time the flag changes from false to true.
		if (!Blackboard.Instance.saveData.postedOnfacebook)
		{
			Blackboard.Instance.saveData.postedOnfacebook = true;
			Blackboard.Instance.SaveGame();
		}
	}

	public void DialogDidNotCompleted()
	{
		FacebookManager.dialogCompletedEvent -= DialogCompletedOK;
		FacebookManager.dialogDidNotCompleteEvent -= DialogDidNotCompleted;
		FacebookManager.dialogFailedEvent -= DialogDidNotCompletedError;
	}

	/// <summary>
	/// The failure event passes an error string, which is ignored. It is handled the same as a
	/// cancelled dialog.
	/// </summary>
	public void DialogDidNotCompletedError(string _error)
	{
		DialogDidNotCompleted();
	}
}
