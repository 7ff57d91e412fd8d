using UnityEngine;
using Xunit;

public class LevelTests : Play
{
	[Fact]
	public void LevelStartsWithTheCarOnItsSpotAndTheLabels()
	{
		Do("wait 6");
		Assert.Equal("01", Label("LevelLabel"));
		Assert.Equal("0/2", Label("CollectedStarsLabel"));
		Assert.Equal(new Vector3(0, -7, 0), Main.TempCar.transform.position);
		Assert.True(Find("parking_spot_1_1").activeSelf);
		Assert.False(Find("parking_spot_1_2").activeSelf);
		Assert.True(Find("NGUI_Tutorial").activeSelf);
	}
}
