using UnityEngine;
using Xunit;

// The debug main game (any other scene name) loads the story stage "EditorSave" and builds area 0.
public class MainGameTests
{
	static Player Standing()
	{
		var p = Object.FindObjectOfType<Player>();
		try { return p && p.CurrentCharacterState is PlayerStateWait ? p : null; } catch (System.NullReferenceException) { return null; }
	}

	[Fact]
	public void PlayerFallsOntoTheGroundAndStands()
	{
		var run = new GameRun().Boot("Stage");
		run.StepUntil(() => Standing() != null && Standing().transform.position.y > 0.5f, 900);
		run.Step(30);
		Assert.InRange(Standing().transform.position.y, 0.7f, 0.9f);
	}

	[Fact]
	public void WalkJumpAndTheDoorToArea1()
	{
		var run = new GameRun().Boot("Stage", "250 down D\n288 up D\n300 down W\n330 up W\n");
		run.StepUntil(() => Object.FindObjectOfType<TileResourceHeader>() != null, 240);
		var tile = Object.FindObjectOfType<TileResourceHeader>().gameObject;
		run.StepUntil(() => MainGamePersistData.IsExist && MainGamePersistData.MainGameProcess.AreaId == 1
			&& Standing() != null && Standing().transform.position.x < 2, 900);
		run.Step(30);
		Assert.InRange(Standing().transform.position.y, 0.7f, 0.9f);
		// Area 1's land tiles come from the pool that the area change filled with area 0's.
		Assert.True(tile && tile.activeInHierarchy && tile.transform.parent.GetComponent<LandCombine>());
		Assert.DoesNotContain("Exception", run.Log);
	}

}
