/*
 * Checks level 1 two seconds after loading: the labels, where the car and trailer start, that only
 * the first parking spot shows, the music, the tutorial and the camera swing, and then that
 * skipping the tutorial unpauses the game and frees the car.
 */
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
	// The level's vehicle on its start spot, the labels, only the first spot, music, tutorial, the swing.
	[Fact]
	public void LevelStartsWithTheCarOnItsSpotTheLabelsAndTheCameraSwing()
	{
		Do("wait 2");
		Assert.Equal("01", Label("LevelLabel"));
		Assert.Equal("0", Label("MoneyLabel"));
		Assert.Equal("0/2", Label("CollectedStarsLabel"));
		Assert.Equal(new Vector3(0, -7, 0), Main.TempCar.transform.position);
		Assert.Equal(new Vector3(-30, -6.35f, 0), Find("TruckTrailerPrefab(Clone)").transform.position);
		// Spots are shown one at a time; spot 2 appears only after spot 1 is parked.
		Assert.True(Find("parking_spot_1_1").activeSelf);
		Assert.False(Find("parking_spot_1_2").activeSelf);
		Assert.True(Find("MenuSong").GetComponent<AudioSource>().isPlaying);
		Assert.True(Find("NGUI_Tutorial").activeSelf);
		Assert.Equal(180f, Find("Car Camera Rig1/Pivot/Pivot").transform.localEulerAngles.y, 1f);
		Assert.True(Saves.Pause);
		Do("wait 4", "tap SkipTutorial_Btn");
		Assert.False(Saves.Pause);
		Assert.Equal(RigidbodyConstraints.None, Main.TempCar.GetComponent<Rigidbody>().constraints);
		Assert.True(Main.TempCar.GetComponent<CarUserControl>().CarActive);
	}
}
