/*
 * Shows one leaderboard row: a profile's rank, name and score in optional text fields. A texture
 * can be set as the main texture of the picture object's material.
 */
using System.Collections;
using UnityEngine;

public class FacebookScoreRow : MonoBehaviour
{
	public GameObject facebookPicture;

	public BravoText leaderboardPosition;

	public BravoText userName;

	public BravoText userScore;

	private void Start()
	{
	}

	private IEnumerator Test()
	{
		WWW www = new WWW("http://profile.pictures.example/sample_profile_q.jpg");
		yield return www;
		SetPicture(www.texture);
	}

	public void Initialize(FacebookScores.Profile _profile)
	{
		base.gameObject.SetActive(true);
		if (leaderboardPosition != null)
		{
			// Profile positions are zero-based, so the first entry shows as 1.
			leaderboardPosition.SetText(_profile.position + 1);
		}
		if (userName != null)
		{
			userName.SetText(_profile.name);
		}
		if (userScore != null)
		{
			userScore.SetText(_profile.score);
		}
	}

	public void SetPicture(Texture2D _texture)
	{
		// A row without a picture object ignores textures.
		if (facebookPicture != null)
		{
			facebookPicture.renderer.material.mainTexture = _texture;
		}
	}
}
