using UnityEngine;
using Xunit;

public class StageTests : Game
{
	[Fact]
	public void AllPerfectScoresExactlyOneBillion()
	{
		ToMusicSelection();
		ToStage();
		PlayAlong(-0.1f);
		Run("show");
		Assert.Equal("162", Text("APerfectCount3DText"));
		Assert.Equal("1,000,000,000", Text("UI_ResultScoreNumber"));
	}
}
