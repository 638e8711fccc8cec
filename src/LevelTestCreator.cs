/*
 * Seeds save data with levels 2 to numberOfLevels, each at one star, then saves; level 1 is
 * skipped.
 */
using UnityEngine;

public class LevelTestCreator : MonoBehaviour
{

    public int numberOfLevels;

    void Awake() {
        for (int i = 1; i < numberOfLevels; i++) {
            LevelData data = new LevelData();
            data.state = LevelData.LEVEL_STATE.OneStar;
            int levelNumber = i + 1;
            Blackboard.Instance.saveData.levelsData.Add("Level" + levelNumber, data);
        }
        Blackboard.Instance.SaveGame();
    }
}
