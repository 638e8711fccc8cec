using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstRunGoesToLevel1ThenTheMainMenu()
	{
		Application.LoadLevel("Splash");
		Step(6f);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(LevelData.LEVEL_STATE.NoStar, Blackboard.Instance.saveData.levelsData["Level1"].state);

		// The next run (a new Blackboard reads the save file) adds the main menu to the splash and stays there.
		Object.DestroyImmediate(Blackboard.Instance.gameObject);
		Application.LoadLevel("Splash");
		Step(6f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType(typeof(MainMenu)));
		Assert.False(Blackboard.Instance.firstExecution);
	}
}
