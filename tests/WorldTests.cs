using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : Play
{
	static Transform Pivot => Find("Car Camera Rig1/Pivot/Pivot").transform;
	static float Fov => Find("Main Camera").GetComponent<Camera>().fieldOfView;
	static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

	// A mover on a square road (corners at +-side) turns right at a corner and comes out on the next side.
	void TurnsRightAtACorner(Transform[] movers, Func<Transform, bool> turning, float side)
	{
		Transform turner = null;
		// Polls every 0.5 s, for up to 40 s, until any mover starts turning.
		for (int i = 0; i < 80 && turner == null; i++) { Do("wait 0.5"); turner = movers.FirstOrDefault(turning); }
		Assert.NotNull(turner);
		Vector3 p = turner.position;
		// Within a quarter side of a corner on both axes; for side 78 that is 19.5 m.
		Assert.True(Mathf.Abs(Mathf.Abs(p.x) - side) < side / 4 && Mathf.Abs(Mathf.Abs(p.z) - side) < side / 4, "turns at a corner, not at " + p);
		// The heading is floored to the road's right angle, so 93 becomes 90, and the turn must
		// end at that plus 90.
		float heading = (float)Math.Floor(turner.eulerAngles.y / 90) * 90;
		Do("wait 2.5");
		Assert.False(turning(turner));
		// % 360 wraps 270 + 90 to 0.
		Assert.Equal((heading + 90) % 360, turner.eulerAngles.y, 1f);
		p = turner.position;
		// Out of the turn, it must be within 1 m of one road side.
		Assert.True(Mathf.Min(Mathf.Abs(Mathf.Abs(p.x) - side), Mathf.Abs(Mathf.Abs(p.z) - side)) < 1, "comes out on its road, not at " + p);
	}

	[Fact]
	public void TrafficAndWalkersArePlacedNearThePlayerMoveAndTurnRightAtTheCorners()
	{
		Assert.DoesNotContain("Exception", Out("wait 6", "tap SkipTutorial_Btn", "wait 5")); // the first walker check comes before the walkers are listed
		GameObject[] movers = GameObject.FindGameObjectsWithTag("AI").Concat(GameObject.FindGameObjectsWithTag("Pedestrian")).ToArray();
		// AI cars come first, then walkers; the movers index used further down depends on this
		// order.
		Assert.Equal(4, movers.Length);
		Vector3[] at = movers.Select(m => m.transform.position).ToArray();
		// Each is placed between 10 and 150 m from the player car.
		Assert.All(at, p => Assert.InRange(Vector3.Distance(p, Main.TempCar.transform.position), 10f, 150f));
		Do("wait 0.1");
		// In 0.1 s each moves 0.4 to 1.1 m, so 4 to 11 m/s.
		for (int i = 0; i < movers.Length; i++) Assert.InRange(Vector3.Distance(at[i], movers[i].transform.position), 0.4f, 1.1f);

		TurnsRightAtACorner(movers.Where(m => m.tag == "Pedestrian").Select(m => m.transform).ToArray(), t => t.GetComponent<PedestrianScript>().Turning, 78);
		// Backed up more than 150 m from the road, the traffic is no longer placed anew and reaches the corners.
		Do("tap GearBox", "hold GasButton", "wait 37", "let GasButton");
		TurnsRightAtACorner(movers.Where(m => m.tag == "AI").Select(m => m.transform).ToArray(), t => t.GetComponent<CarAI_Basic>().Turning, 60);

		// The one walker waypoint in reach is in sight and nearer than 90 m: the walker out of sight is not placed there.
		Main.TempCar.transform.position = new Vector3(138, -7, 138);
		Main.TempCar.transform.rotation = Quaternion.Euler(0, 225, 0);
		Main.TempCar.rigidbody.velocity = Vector3.zero;
		Do("wait 0.5", "tap GearBox", "wait 2.5"); // forward: the back view looks at the waypoint
		movers[2].transform.position = new Vector3(170, -7.4f, 170);
		Assert.DoesNotContain("Exception", Out("wait 4.1"));
	}

	[Fact]
	public void CamTopTogglesTheTopViewTouchOrbitsWithinLimitsTheRigFollowsAndLookingDownWidensTheView()
	{
		Started();
		Do("tap CamTop", "wait 1");
		Assert.Equal(54.5f, Pivot.localEulerAngles.x, 1.5f);
		Do("tap CamTop", "wait 1"); // back to 0, where TouchCameraOrbit holds it at its lower limit
		Assert.Equal(20f, Pivot.localEulerAngles.x, 0.1f);
		Assert.Equal(60f, Fov);

		Do("touch 640 530"); // each 10 px of drag turns the pitch by at most 4 degrees: 16 steps to 84, 2 px to 86, past 88
		for (int y = 520; y > 360; y -= 10) Do("touch 640 " + y);
		Do("touch 640 368", "touch 640 358");
		// At the 88 degree limit the field of view reaches 120, double the 60 at rest.
		Assert.Equal(88f, Pivot.eulerAngles.x, 0.1f);
		Assert.Equal(120f, Fov);
		// Dragging back down returns the pitch to its 20 degree lower limit and the view to 60.
		for (int y = 368; y < 540; y += 10) Do("touch 640 " + y);
		Do("untouch");
		Assert.Equal(20f, Pivot.eulerAngles.x, 0.1f);
		Assert.Equal(60f, Fov);

		Do("hold GasButton", "wait 3", "let GasButton");
		Transform car = Main.TempCar.transform, rig = Find("Car Camera Rig1").transform;
		Assert.True(car.position.z > 10);
		// The rig trails 10 m from the car on the ground plane and looks straight at it.
		Assert.Equal(10f, Vector3.Distance(Flat(rig.position), Flat(car.position)), 0.5f);
		Assert.True(Vector3.Dot(rig.forward, (car.position - rig.position).normalized) > 0.99f);
	}

	[Fact]
	public void ForkliftForksRiseAndFallWithinTheirLimits()
	{
		Do("level 3");
		Started();
		Assert.Equal("ForkLift_1(Clone)", Main.TempCar.name);
		Transform arm2 = Find("FLarm2").transform, arm3 = Find("FLarm3").transform;
		// arm3 moves first, between -0.8 and 0.8; arm2 stays at 0.9 until arm3 tops out, then
		// rises to 2.55. Lowering brings both back to their floors.
		Do("hold LiftUp", "wait 1");
		Assert.InRange(arm3.localPosition.y, 0f, 0.5f);
		Assert.Equal(0.9f, arm2.localPosition.y, 0.01f);
		Do("wait 4", "let LiftUp");
		Assert.Equal(0.8f, arm3.localPosition.y, 0.01f);
		Assert.Equal(2.55f, arm2.localPosition.y, 0.01f);
		Do("hold LiftDown", "wait 5", "let LiftDown");
		Assert.Equal(0.9f, arm2.localPosition.y, 0.01f);
		Assert.Equal(-0.8f, arm3.localPosition.y, 0.01f);
	}

	[Fact]
	public void EnteringTheTruckHitchesTheTrailerClosesTheDoorsAndHidesTheRampThenTheTrailerFollowsOverTheStar()
	{
		Do("level 2");
		Started();
		GameObject trailer = Find("Trailer_1");
		Assert.Null(trailer.GetComponent<HingeJoint>());
		Assert.True(Find("TruckDoorsOpen").activeSelf && Find("TruckRamp").activeSelf);
		// Walk north, turn left by the joystick (2 degrees a frame for 45 frames), walk west to the truck's side.
		Do("touch 200 250", "wait 2.05", "touch 100 150", "wait 0.88", "touch 200 250", "wait 6.4", "untouch");
		Transform truck = Find("Truck_1").transform;
		// Within 2 m of the truck on the ground plane, so Space enters it.
		Assert.True(Vector3.Distance(Flat(Find("CharacterPrefab(Clone)").transform.position), Flat(truck.position)) < 2);
		Do("key Space");
		Assert.False(Main.OnFoot);
		// Entering adds a HingeJoint to the trailer, connected to the truck's body.
		Assert.Same(truck.GetComponent<Rigidbody>(), trailer.GetComponent<HingeJoint>().connectedBody);
		Assert.True(Find("TruckDoorsClosed").activeSelf);
		Assert.False(Find("TruckDoorsOpen").activeSelf);
		Assert.False(Find("TruckRamp").activeSelf);

		// Over the level's one star: the total is the level's, though it started on foot; the trailer follows.
		Transform hitched = trailer.transform;
		Do("wait 3", "hold GasButton", "wait 3");
		Assert.Equal("1/1", Label("CollectedStarsLabel"));
		Assert.True(hitched.position.z > 10);
		// The trailer stays 12 m behind in the truck's own frame, before and after the turn.
		Assert.Equal(-12f, truck.InverseTransformPoint(hitched.position).z, 0.1f);
		Do("hold SteeringWheel", "touch 290 150", "wait 1", "let SteeringWheel", "let GasButton");
		// The steer turns the truck to a heading between 2 and 90 degrees, and the trailer takes
		// the same heading.
		Assert.InRange(truck.eulerAngles.y, 2f, 90f);
		Assert.Equal(truck.eulerAngles.y, hitched.eulerAngles.y, 0.1f);
		Assert.Equal(-12f, truck.InverseTransformPoint(hitched.position).z, 0.1f);
	}

	/// <summary>
	/// Each wheel slot holds a hub and several wheel models, and exactly one model other than the
	/// hub may be shown.
	/// </summary>
	static string Wheel(GameObject car, int i) => car.transform.Find("Wheel_" + i).Cast<Transform>().Single(t => t.gameObject.activeSelf && t.name != "Hub").name;

	static void Looks(GameObject car, int paint, int glass, string neon, string wheel)
	{
		Material[] m = car.transform.Find("Body").GetComponent<MeshRenderer>().materials;
		// Material 1 is the paint and material 2 the glass.
		Assert.Equal("Body_" + paint, m[1].name);
		Assert.Equal("Glass_" + glass, m[2].name);
		for (int i = 1; i <= 4; i++)
		{
			MeshRenderer n = car.transform.Find("NeonLight_" + i).GetComponent<MeshRenderer>();
			// A disabled neon renderer reads as "off".
			Assert.Equal(neon, n.enabled ? n.material.name : "off");
			Assert.Equal(wheel, Wheel(car, i));
		}
	}

	[Fact]
	public void CustomizationIsSavedAppliedRestoredAndRandomized()
	{
		Started();
		GameObject car = Find("Car_1(Clone)");
		CarUserControl cu = car.GetComponent<CarUserControl>();
		Do("call Car_1(Clone).UnlockItem Paint 3");
		// Unlocking stores a bought flag per car, item and index.
		Assert.Equal(1, PlayerPrefs.GetInt("Car_1Bought_Paint_3"));

		cu.SelectedPaint = 3; cu.SelectedGlass = 4; cu.SelectedNeon = 5; cu.SelectedWheels = 6;
		Saves.LicensePlate = "PARK 18";
		Do("call Car_1(Clone).SetCarCustomization");
		Looks(car, 3, 4, "Neon_5", "Wheel_6");
		Assert.Equal("PARK 18", car.transform.Find("LicensePlateFront/TXT").GetComponent<TextMesh>().text);
		Assert.Equal("PARK 18", car.transform.Find("LicensePlateBack/TXT").GetComponent<TextMesh>().text);

		Do("call Car_1(Clone).BackToOriginal");
		// BackToOriginal restores paint, glass and wheel 1 and turns the neon off.
		Looks(car, 1, 1, "off", "Wheel_1");

		car.name = "Car_1"; // as a car placed in the scene is named
		Do("call Car_1.RandomizeCar", "wait 0.2");
		// RandomizeCar lights the neon always and shows what SetCarCustomization shows for the same choice.
		Looks(car, cu.SelectedPaint, cu.SelectedGlass, "Neon_" + cu.SelectedNeon, "Wheel_" + cu.SelectedWheels);
	}

	[Fact]
	public void AfterFiveMinutesOfPlayTheGamePausesAndPlaysTheVideoAdUnlessAdsAreDisabled()
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Started();
			// 301 s passes the five-minute mark once, so exactly one ad has played.
			Do("wait 301");
			Assert.True(Saves.Pause);
			Assert.True(Find("PauseMenu").activeSelf);
			// Split count minus one is the number of times the line was printed.
			Assert.Equal(1, log.ToString().Split("[ad] video ad played").Length - 1);
			Assert.False(Find("LoadingPanel").activeSelf); // VideoAdHandler called back: the fake loading screen closed

			// With ads disabled, the next five minutes pause the game again but play no second ad.
			PlayerPrefs.SetInt("DisableAds", 1);
			Do("key Escape");
			Assert.False(Saves.Pause);
			Do("wait 301");
			Assert.True(Saves.Pause);
			Assert.True(Find("PauseMenu").activeSelf);
			Assert.Equal(1, log.ToString().Split("[ad] video ad played").Length - 1);
		}
		finally { Console.SetOut(console); }
	}

	[Fact]
	public void SceneryIsRandomizedAndTheGateBarrierReversesWhenCar1PrefabHitsIt()
	{
		Started();
		GameObject parked = Find("ParkedCar");
		Assert.Contains(parked.GetComponent<MeshRenderer>().material.mainTexture.name, new[] { "CarTex1", "CarTex2", "CarTex3", "CarTex4", "CarTex5" });
		// The parked car faces one of two ways, and the tree is turned by whole degrees.
		Assert.Contains((float)Math.Round(parked.transform.eulerAngles.y), new[] { 0f, 180f });
		float tree = Find("Tree").transform.eulerAngles.y;
		Assert.Equal((float)Math.Round(tree), tree, 0.01f);

		AnimationState idle = Find("GateBarrier/Barrier").GetComponent<Animation>()["idle"];
		// The barrier's idle plays forward until a car hits it; the hit turns its speed to -1.
		Assert.Equal(1f, idle.speed);
		Transform traffic = Find("Car1Prefab").transform;
		traffic.position = new Vector3(54, -7, 0);
		traffic.rotation = Quaternion.Euler(0, 270, 0); // CarAI_Basic drives along local -z: east, into the gate
		Do("wait 0.5");
		Assert.Equal(-1f, idle.speed);
	}
}
