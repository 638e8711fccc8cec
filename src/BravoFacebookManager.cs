/*
 * Keeps one persistent instance that starts the Facebook Android plugin and mirrors the login
 * state in static properties. A login, whether already valid at Awake or reported later by
 * FacebookManager, starts two independent requests: one for the user id and name, one for the app
 * access token. Whichever finishes second calls SetAllInfoReady, which raises AllInfoReadyEvent
 * once until a logout resets the state. Login and logout handlers swap their subscriptions, so
 * only one of them waits at a time. Profile pictures come from a graph request followed by a
 * download, and are cached by profile id.
 */
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class BravoFacebookManager: MonoBehaviour
{	
	public delegate void AllInfoReadyHandler();
	public delegate void PictureReadyHandler(string _profileId, Texture2D _pictureTexture);
	
	public event AllInfoReadyHandler AllInfoReadyEvent;
	public event PictureReadyHandler PictureReadyEvent;
	
	public string facebookAppId;
	public string facebookSecretToken;
	public bool debug;
	
	public string[] readPermissions = {
		"user_about_me", 
		"user_games_activity",
		"friends_games_activity"
		};
		
	public string[] writePermissions = {
		"publish_actions"
	};
	
	//users cache
	private Dictionary<string, Texture2D> profilePictures = new Dictionary<string, Texture2D>();
	
	public static bool IsLogged { get; protected set; }
	public static string UserId { get; protected set; }
	public static string UserName { get; protected set; }
	public static bool HasAccesToken { get; protected set; }
	public static bool AllInfoReady { get; protected set; }
	public static BravoFacebookManager Instance { get; protected set; }

	/// <summary>
	/// A later copy destroys its own GameObject and leaves the first instance in place.
	/// </summary>
	void Awake()
	{
		//singleton
		if ( Instance != null )
		{
			Destroy( gameObject );
			return;
		}
		else
		{
			Instance = this;
		}	
		
		FacebookAndroid.init( facebookAppId );
		Facebook.instance.debugRequests = debug;
		IsLogged = FacebookAndroid.isSessionValid();
		
		if (IsLogged)
		{
			LoginCompleted();
		}
		else
		{
			FacebookManager.loginSucceededEvent += LoginReadPermissionsSucceded;
		}
		
		DontDestroyOnLoad(gameObject);
	}
	
	void OnEnable()
	{
		if( !(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
			return;
	}
	
	private void LoginReadPermissionsSucceded()
	{
		FacebookManager.loginSucceededEvent -= LoginReadPermissionsSucceded;
		
		LoginCompleted();
	}
	
	private void LoginWritePermissionsSucceded()
	{
		FacebookManager.facebookReauthorizationWithPublishPermissionsSucceededEvent -= LoginWritePermissionsSucceded;
		LoginCompleted();
	}
	
	private void LoginCompleted()
	{
		Debug.Log("LOGIN COMPLETED");
		FacebookManager.loggedOutEvent += LogoutSucceeded;
		IsLogged = true;
		RequestUserData();
		GetAccessToken();
	}
	
	/// <summary>
	/// Clears every cached value and waits for the next login.
	/// </summary>
	private void LogoutSucceeded()
	{
		if (debug)
			Debug.Log("USER LOGOUT");
		
		FacebookManager.loggedOutEvent -= LogoutSucceeded;
		FacebookManager.loginSucceededEvent += LoginReadPermissionsSucceded;
		IsLogged = false;
		UserId = null;
		UserName = null;
		HasAccesToken = false;
		AllInfoReady = false;
	}
	
	public void SetAllInfoReady()
	{
		// The flag limits the event to one raise per login, since both request paths can reach
		// here.
		if(!AllInfoReady)
		{
			AllInfoReady = true;
			if(AllInfoReadyEvent != null)
				AllInfoReadyEvent();
		}
	}
	
	public void RequestProfilePicture(string _profileId)
	{		
		// A cached picture is reported at once, inside this call.
		if (profilePictures.ContainsKey(_profileId))
		{
			Debug.Log("PICTURE ALREADY DOWNLOADED: " + _profileId);
			if (PictureReadyEvent != null)
				PictureReadyEvent(_profileId, profilePictures[_profileId]);
		}
		else
		{
			string fields = _profileId + "?fields=picture";
			Facebook.instance.graphRequest(fields, (string error, object obj) => {
				if( error != null )
				{
					Debug.Log("Facebook Error Requesting Picture: " + error);
					return;
				}
				
				// The reply is read as picture, then data, then url.
				Hashtable picture = (Hashtable)((Hashtable)obj)["picture"];
				Hashtable data = (Hashtable)picture["data"];
				string url = (string)data["url"];
				StartCoroutine( GetTextureCoroutine( url, _profileId) );
			});
		}
	}
	
	IEnumerator GetTextureCoroutine( string _url, string _profileId )
	{
		var www = new WWW( _url );
		yield return www;
		// A failed download is handed on but not kept, so a later request tries again.
		if (www.error == null && !profilePictures.ContainsKey(_profileId))
		{
			profilePictures.Add(_profileId, www.texture);
		}
		
		// On success the cached texture is handed on; if two downloads for one id overlapped, that
		// is the first one stored.
		if (PictureReadyEvent != null)
			PictureReadyEvent(_profileId, www.error == null ? profilePictures[_profileId] : www.texture);
	}
	
	/// <summary>
	/// When the id is already known the request is skipped and only the ready check runs.
	/// </summary>
	private void RequestUserData()
	{		
		if (string.IsNullOrEmpty(UserId))
		{
			Facebook.instance.graphRequest("me", HTTPVerb.GET, (error, obj) => {
				if(error != null) 
				{
					return;
				}
				
				if (obj == null)
				{
					return;
				}
				
				Debug.Log("[FACEBOOK] GET USER DATA");
				Hashtable dict = obj as Hashtable;
				UserId = dict["id"].ToString();
				if (dict.ContainsKey("name"))
				{
					UserName = dict["name"].ToString();
				}
				if (HasAccesToken)
				{
					SetAllInfoReady();
				}
			});
		}
		else if (HasAccesToken)
		{
			SetAllInfoReady();
		}
	}
	
	private void GetAccessToken()
	{		
		if (!HasAccesToken)
		{
			Facebook.instance.getAppAccessToken( facebookAppId, facebookSecretToken, token =>
			{
				Debug.Log("[FACEBOOK] app access token retrieved: " + (token != null));
				// A null token leaves HasAccesToken false, so this path never signals ready.
				HasAccesToken = token != null;
				if (!string.IsNullOrEmpty(UserId))
				{
					SetAllInfoReady();
				}
			});
		}
		else if (!string.IsNullOrEmpty(UserId))
		{
			SetAllInfoReady();
		}
	}
}
