/*
 * Builds a Facebook friends leaderboard. Once the Facebook manager reports that all info is ready,
 * it requests the app's scores from the Graph API and turns each entry into a Profile. It clones a
 * template row for each kept profile, then requests profile pictures and fills them in as they
 * arrive. The cloned rows are keyed by profile id in friendsLeaderboard, which the picture handler
 * uses to route textures, while the user's own row is filled separately. Logging out hides the
 * board, destroys the clones and waits for the ready event again, so the board is rebuilt after
 * the next login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class FacebookScores : MonoBehaviour
{
	public class Profile
	{
		public string name;

		public string id;

		public int score;

		public int position;
	}

	/// <summary>
	/// Caps how many profiles are kept and get a cloned row.
	/// </summary>
	public int maxRows;

	public float rowSeparation;

	public FacebookScoreRow exampleRow;

	public FacebookScoreRow userScoreRow;

	/// <summary>
	/// Counts pictures received in the current round. It is compared with the row count plus one
	/// for the user's own picture.
	/// </summary>
	private int readyPictures;

	private List<Profile> profileList = new List<Profile>();

	private Dictionary<string, FacebookScoreRow> friendsLeaderboard = new Dictionary<string, FacebookScoreRow>();

	private void Start()
	{
		// Until the manager is ready, the board stays hidden and waits for AllInfoReadyEvent.
		if (!BravoFacebookManager.AllInfoReady)
		{
			base.gameObject.SetActive(false);
			if (BravoFacebookManager.Instance != null)
			{
				BravoFacebookManager.Instance.AllInfoReadyEvent += AllInfoReadyHandler;
			}
		}
		else
		{
			AllInfoReadyHandler();
		}
	}

	private void OnEnable()
	{
		// Hides the board on any platform other than Android, iPhone and the macOS or Windows
		// editor.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
			base.gameObject.SetActive(false);
			return;
		}
	}

	private void AllInfoReadyHandler()
	{
		// Unsubscribing makes the handler run once per login; LogoutSucceed subscribes it again.
		BravoFacebookManager.Instance.AllInfoReadyEvent -= AllInfoReadyHandler;
		base.gameObject.SetActive(true);
		RequestScores(BravoFacebookManager.Instance.facebookAppId);
		FacebookManager.loggedOutEvent += LogoutSucceed;
	}

	public void PostFacebookScores(int _scores)
	{
		if (BravoFacebookManager.HasAccesToken && !string.IsNullOrEmpty(BravoFacebookManager.UserId))
		{
			Facebook.instance.postScore(BravoFacebookManager.UserId, _scores, delegate(bool didSucceed)
			{
				UnityEngine.Debug.Log("Score post suceeded? " + didSucceed);
			});
		}
	}

	private void completionHandler(string error, object result)
	{
		if (error != null)
		{
			UnityEngine.Debug.LogError(error);
		}
		else
		{
			Utils.logObject(result);
		}
	}

	public void RequestScores(string _appId)
	{
		string graphPath = _appId + "/scores";
		Facebook.instance.graphRequest(graphPath, delegate(string error, object result)
		{
			if (error != null)
			{
				UnityEngine.Debug.Log("[FACEBOOK] error requesting scores");
			}
			else
			{
				profileList.Clear();
				Hashtable response = (Hashtable)result;
				// Each response value is read as an ArrayList of score entries. Each entry is a
				// Hashtable with score, application and user fields.
				foreach (DictionaryEntry responseField in response)
				{
					// These are reset for each response field, not for each entry.
					int score = 0;
					string name = string.Empty;
					string id = string.Empty;
					ArrayList scoreEntries = (ArrayList)responseField.Value;
					foreach (object scoreEntry in scoreEntries)
					{
						Hashtable scoreFields = (Hashtable)scoreEntry;
						foreach (DictionaryEntry field in scoreFields)
						{
							string key = field.Key.ToString();
							switch (key)
							{
							case "score":
								score = Convert.ToInt32(field.Value);
								break;
							case "application":
								break;
							case "user":
								{
									Hashtable user = (Hashtable)field.Value;
									name = user["name"].ToString();
									id = user["id"].ToString();
									break;
								}
							}
						}
						Profile profile = new Profile();
						profile.name = name;
						profile.id = id;
						profile.score = score;
						// The zero-based index within this field's array becomes the displayed
						// rank.
						profile.position = scoreEntries.IndexOf(scoreEntry);
						// Entries beyond maxRows get no row, but the user's own row below is still
						// filled.
						if (profileList.Count < maxRows)
						{
							profileList.Add(profile);
						}
						if (userScoreRow != null && id == BravoFacebookManager.UserId)
						{
							userScoreRow.Initialize(profile);
						}
					}
				}
				// The dictionary is cleared here because LogoutSucceed destroys the rows without
				// clearing it.
				friendsLeaderboard.Clear();
				for (int i = 0; i < profileList.Count; i++)
				{
					Profile profile = profileList[i];
					UnityEngine.Debug.Log("INITIALIZING FACEBOOK PROFILE: " + profile.name);
					// Row i is placed rowSeparation × i below the template. For example, with a
					// separation of 0.5 the third row sits 1 unit lower.
					FacebookScoreRow facebookScoreRow = UnityEngine.Object.Instantiate(exampleRow, exampleRow.transform.position + Vector3.down * rowSeparation * i, exampleRow.transform.rotation) as FacebookScoreRow;
					BravoTransformMethods.BravoSetActiveRecursively(facebookScoreRow.gameObject, _active: true);
					UnityEngine.Debug.Log("ACTIVE: " + facebookScoreRow.gameObject.activeSelf);
					facebookScoreRow.transform.parent = exampleRow.transform.parent;
					facebookScoreRow.name += i;
					facebookScoreRow.Initialize(profile);
					// Dictionary.Add throws if two profiles share an id.
					friendsLeaderboard.Add(profile.id, facebookScoreRow);
				}
				// The template is hidden only after all clones are made.
				exampleRow.gameObject.SetActive(false);
				RequestPictures();
			}
		});
	}

	public void RequestPictures()
	{
		// The handler subscribes before any request is made.
		BravoFacebookManager.Instance.PictureReadyEvent += PictureReadyHandler;
		foreach (Profile profile in profileList)
		{
			BravoFacebookManager.Instance.RequestProfilePicture(profile.id);
		}
		// The user's own picture is requested as well, which is why the handler waits for one more
		// picture than there are rows.
		BravoFacebookManager.Instance.RequestProfilePicture(BravoFacebookManager.UserId);
	}

	private void PictureReadyHandler(string _profileId, Texture2D _pictureTexture)
	{
		readyPictures++;
		if (friendsLeaderboard.ContainsKey(_profileId))
		{
			friendsLeaderboard[_profileId].SetPicture(_pictureTexture);
		}
		else
		{
			// The user's own id lands here when the user has no row in the board; the user row is
			// still set below.
			UnityEngine.Debug.LogError("friendsLeaderboard does not contain the key: " + _profileId);
		}
		if (userScoreRow != null && _profileId == BravoFacebookManager.UserId)
		{
			userScoreRow.SetPicture(_pictureTexture);
		}
		// For example, with 5 rows the handler unsubscribes after the 6th picture.
		if (readyPictures == friendsLeaderboard.Count + 1)
		{
			BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandler;
		}
	}

	protected virtual void LogoutSucceed()
	{
		if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(false);
		}
		// Only the cloned rows are destroyed; the hidden template stays for the next rebuild.
		foreach (KeyValuePair<string, FacebookScoreRow> item in friendsLeaderboard)
		{
			UnityEngine.Object.Destroy(item.Value.gameObject);
		}
		if (BravoFacebookManager.Instance != null)
		{
			BravoFacebookManager.Instance.AllInfoReadyEvent += AllInfoReadyHandler;
			BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandler;
		}
		FacebookManager.loggedOutEvent -= LogoutSucceed;
		// Resetting the counter lets the next picture round start from zero.
		readyPictures = 0;
	}

	private void OnDestroy()
	{
		// Drops every subscription so a destroyed board gets no further callbacks.
		if (BravoFacebookManager.Instance != null)
		{
			BravoFacebookManager.Instance.AllInfoReadyEvent -= AllInfoReadyHandler;
			BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandler;
		}
		FacebookManager.loggedOutEvent -= LogoutSucceed;
	}
}
