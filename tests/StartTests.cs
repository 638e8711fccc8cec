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
	}
}
