using UnityEngine;
using Xunit;

public class Smoke : Play
{
	[Fact]
	public void RunStarts()
	{
		StartRun();
		Run(1);
		Assert.True(GameController.Instance.gameInProgress);
		Assert.True(UnitController.Instance.transform.position.x > 5);
	}
}
