/*
 * Holds the player's persistent progress: per-level scores and star states keyed by names of the
 * form LevelN, point totals per world, and settings. AddPoints takes results: it creates the level
 * entry on first play, raises stars and world totals only on a better score, and recomputes
 * globalScore. Level numbers run across worlds, with boundaries taken from the level counts in
 * Blackboard.Instance.levelsDefinition.
 */
using UnityEngine;
using System.Collections.Generic;

public class DareDevilSaveData : SaveData
{
    public bool looserModeActivated;
    public bool controlWithAccelerometer;
    public bool levelWithAdsReatched;
}

public class SaveData
{
	public Dictionary<string, LevelData> levelsData = new Dictionary<string, LevelData>();
	public Dictionary<string, int> worldPoints = new Dictionary<string, int>();
	public int version;
	public string date = string.Empty;
	public float soundVolume = 1f;
	public float musicVolume = 1f;
	public bool gamePurchased;
	public int globalScore;
	public bool postedOnfacebook;

	public bool AddPoints (int _totalScore, string _currentLevel, LevelInfo _levelInfo, string _world)
	{
		bool hasImproves = false;

		if (!levelsData.ContainsKey (_currentLevel)) {
			// Fails for names whose number exceeds the total level count across all worlds, and
			// then nothing is recorded.
			if (!UnlockLevel (_currentLevel)) { //Dev purpose
				return false;
			}
		}

		// Only a higher score counts: with an old score of 500, a new 800 and thresholds
		// 300/600/900, the world total gains 300 and the state becomes TwoStars. A score below the
		// one-star threshold keeps the existing state.
		if (_totalScore > levelsData [_currentLevel].mainScore) {
			hasImproves = true;
			AddWorldScore (_world, _totalScore - levelsData [_currentLevel].mainScore);
			levelsData [_currentLevel].mainScore = _totalScore;
			if (levelsData [_currentLevel].mainScore >= _levelInfo.star3Points) {
				levelsData [_currentLevel].state = LevelData.LEVEL_STATE.ThreeStars;
			} else if (levelsData [_currentLevel].mainScore >= _levelInfo.star2Points) {
				levelsData [_currentLevel].state = LevelData.LEVEL_STATE.TwoStars;
			} else if (levelsData [_currentLevel].mainScore >= _levelInfo.star1Points) {
				levelsData [_currentLevel].state = LevelData.LEVEL_STATE.OneStar;
			}
		}
		if (hasImproves) {
			CalculateGlobalScore ();
		}
		return hasImproves;
	}

	public void GetOneStar (string _currentLevel)
	{
		if (!levelsData.ContainsKey (_currentLevel)) {
			Debug.LogError ("You must call AddPoints before call this method");
			return;
		}
		levelsData [_currentLevel].state = LevelData.LEVEL_STATE.OneStar;
	}

	public void GetTwoStar (string _currentLevel)
	{
		if (!levelsData.ContainsKey (_currentLevel)) {
			Debug.LogError ("You must call AddPoints before call this method");
			return;
		}
		levelsData [_currentLevel].state = LevelData.LEVEL_STATE.TwoStars;
	}

	public void GetThreeStar (string _currentLevel)
	{	
		if (!levelsData.ContainsKey (_currentLevel)) {
			Debug.LogError ("You must call AddPoints before call this method");
			return;
		}
		levelsData [_currentLevel].state = LevelData.LEVEL_STATE.ThreeStars;
	}

	/// <summary>
	/// Creates the world entry at zero on first use, so callers need not seed worldPoints.
	/// </summary>
	void AddWorldScore (string _worldName, int _score)
	{
		if (!worldPoints.ContainsKey (_worldName)) {
			worldPoints.Add (_worldName, 0);
		}
		worldPoints [_worldName] += _score;
	}

	public bool UnlockLevel (string _currentLevel)
	{
		int totalNumberOfLevels = 0;
		foreach (Blackboard.LevelsDefinition l in Blackboard.Instance.levelsDefinition) {
			totalNumberOfLevels += l.numberOfLevelsInThisWorld;
		}
		int levelNumber = GetLevelNumber (_currentLevel);
		if (levelNumber > totalNumberOfLevels) { //IF WE'RE OUT OF LIMITS NO LEVEL CAN BE UNLOCKED. Could be that you forgot to change the numberOfLevelsInThisWorld value in the levelsDefinition
			return false;
		}

		LevelData newLevel = new LevelData ();
		newLevel.name = _currentLevel;
		newLevel.state = LevelData.LEVEL_STATE.NoStar;
		// Dictionary.Add throws on a duplicate key, so callers must make sure the level is not
		// stored yet; AddPoints checks this first.
		levelsData.Add (_currentLevel, newLevel);

		return true;
	}
	
	public static string GetNextLevel (string _currentLevel)
	{
		string nextLevel = string.Empty;
		int levelNumber = GetLevelNumber (_currentLevel);
		// Names that do not parse, and Level0, yield an empty string; Level5 yields Level6 with no
		// check against the last level.
		if (levelNumber != 0 && levelNumber != -1) {
			nextLevel = "Level" + (levelNumber + 1);
		}
		return nextLevel;
	}

	public static int GetLevelNumber (string _levelName)
	{
		int number = -1;
		// Every occurrence of Level is removed and the rest must parse as an integer, so Level12
		// gives 12 while Intro or LevelA gives -1.
		string numberString = _levelName.Replace ("Level", string.Empty);
		if (numberString == _levelName) {
			Debug.Log (_levelName + " does not follow level name format of LevelXXX");
			return -1;
		}
		if (!int.TryParse (numberString, out number)) {
			return -1;
		}
		return number;
	}

	public static int GetRelativeLevelNumber (string _worldName, string _levelName)
	{
		int number = GetLevelNumber (_levelName);
		int offset = 0;
		// Sums the level counts of worlds listed before the named one: with worlds of 10 and 12
		// levels, Level15 in the second world becomes 5. An unknown world name subtracts the total
		// of all worlds.
		foreach (Blackboard.LevelsDefinition l in Blackboard.Instance.levelsDefinition) {
			if (l.worldName == _worldName) {
				break;
			}
			offset += l.numberOfLevelsInThisWorld;
		}
		if(number != -1)
		{
			number = number - offset;
		}
		return number;
	}

	public int GetCurrentStarsInWorld (int _worldNumber)
	{
		// _worldNumber is 1-based, so the first level of world 2 after a 10-level world is
		// Level11. Levels with no entry, NoStar or Locked add nothing.
		int levelsInWorld = Blackboard.Instance.levelsDefinition [_worldNumber - 1].numberOfLevelsInThisWorld;
		int firstLevelInWorld = 1;
		int totalStars = 0;
		if (_worldNumber != 1) {
			for (int i = 0; i < _worldNumber - 1; i++) {
				firstLevelInWorld += Blackboard.Instance.levelsDefinition [i].numberOfLevelsInThisWorld;
			}
		}
		for (int i = 0; i < levelsInWorld; i++) {
			int currentLevel = firstLevelInWorld + i;	
			string levelString = "Level" + currentLevel;
			int stars = 0;
			if (levelsData.ContainsKey (levelString)) {
				switch (levelsData [levelString].state) {
				case (LevelData.LEVEL_STATE.OneStar):
				stars = 1;
					break;
				case (LevelData.LEVEL_STATE.TwoStars):
				stars = 2;
					break;
				case (LevelData.LEVEL_STATE.ThreeStars):
				stars = 3;
					break;
			}
				totalStars += stars;
		}
	}
		return totalStars;
}

	public bool IsWorldUnlocked (int _worldIndex)
	{
		bool unlocked = false;

		int firstLevelInWorld = 1;
		if (_worldIndex != 1) {
			for (int i = 0; i < _worldIndex - 1; i++) {
				firstLevelInWorld += Blackboard.Instance.levelsDefinition [i].numberOfLevelsInThisWorld;
			}
		} else {
			firstLevelInWorld = 1;
		}

		// A world counts as unlocked when its first level has an entry whose state is not Locked.
		// Presence is checked in Blackboard.Instance.saveData, while the state is read from this
		// object.
		if (Blackboard.Instance.saveData.levelsData.ContainsKey ("Level" + firstLevelInWorld)) {
			if (levelsData ["Level" + firstLevelInWorld].state != LevelData.LEVEL_STATE.Locked) {
				unlocked = true;
			} 
		}

		return unlocked;
	}

	void CalculateGlobalScore ()
	{
		globalScore = 0;
		foreach (KeyValuePair<string, LevelData> ld in levelsData) {
			globalScore += ld.Value.mainScore;
		}
	}
}
