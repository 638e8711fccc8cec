// Stand-in for Prime31's Game Center plug-in (GameCenterBinding): available and signed in; scores are recorded.
using System.Collections.Generic;

public static class GameCenterBinding
{
	public static readonly List<string> log = new List<string>();

	public static bool isGameCenterAvailable() { return true; }
	public static bool isPlayerAuthenticated() { return true; }
	public static void reportScore(long score, string leaderboardId) { log.Add("reportScore " + leaderboardId + " " + score); }
}
