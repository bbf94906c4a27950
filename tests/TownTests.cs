/*
 * Plays the town scenes through the player: driving by keys and tilt, refuelling, stops and fares,
 * losing, pause and tutorial, and the moving street objects. Results are read from the numbers in
 * printed object lines, the saved prefs and the waiting count that MainControl prints. Most runs
 * start from ToTown with empty prefs, so the first bus in the first town with 100 money. The Stop
 * chain is reused for each halt: entering a stop, one frame, then opening the door.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 4-8: driving, stops and passengers, losing, pause and tutorial, street life.
public class TownTests : Game {
	const string Stop = "enter busstop\nrun 0.1\nclick GameControl OpenDoor";

	// How many passengers wait at the stop last chosen, as MainControl prints it.
	static int Waiting(string output) {
		// Takes the last "5 / n / " print, so the stop chosen most recently; only a single digit
		// is read.
		return int.Parse(Regex.Matches(output, @"5 / (\d) / ").Last().Groups[1].Value);
	}

	static int Passengers(string[] shown) {
		return shown.Count(l => l.StartsWith("Passenger"));
	}

	[Fact]
	public void DrivingSteersDrivesAndBurnsFuelWithTheChosenBusAlone() {
		// Entering a town shows a banner.
		Assert.Contains("banner shown", Play("", ToTown));
		// One second of holding the up arrow is enough to read full throttle, speed and fuel.
		string[] shown = Show("", ToTown, "key UpArrow", "run 1");
		Assert.Equal("Bus1", Line(shown, "Bus1"));
		Assert.Null(Line(shown, "Bus2"));
		Assert.Single(shown, l => l.StartsWith("BusStop"));
		// A stop has between 1 and 5 passengers waiting.
		Assert.InRange(Waiting(Play("", ToTown)), 1, 5);
		// In the second town the bus starts at x 200.
		Assert.Equal("Bus1 at (200.00, 0.00, 0.00)", Line(Show("location2=1", ToLevels, "click ChangeLevel OpenNextScene2", "run 0.1"), "Bus1"));
		// Full throttle gives 25 motor torque on the back wheels.
		Assert.Equal(25f, Number(Line(shown, "BackWheelLeft"), "motor"), 1);
		Assert.InRange(Number(Line(shown, "SpeedometerArrow"), "rot", 2), 285f, 295f);
		// Driving moves the fuel arrow past 185, the angle that refuelling brings it back to.
		Assert.True(Number(Line(shown, "FuelArrow"), "rot", 2) > 185f);
		shown = Show("", ToTown, "key UpArrow", "run 1", "release UpArrow", "run 1", "key LeftArrow", "run 0.5");
		// With the key released the torque falls off but is not yet zero; after half a second of
		// the left arrow the front wheels steer -12.5.
		Assert.InRange(Number(Line(shown, "BackWheelRight"), "motor"), 1f, 24f);
		Assert.Equal(-12.5f, Number(Line(shown, "FrontWheelLeft"), "steer"), 1);
		// After 20 s of standing the back wheels brake at 50.
		Assert.Equal(50f, Number(Line(Show("", ToTown, "key UpArrow", "run 1", "release UpArrow", "run 20"), "BackWheelLeft"), "brake"), 1);
		// A tilt of 0.5 steers 10, and the forward button gives full torque without any key.
		shown = Show("", ToTown, "tilt 0.5", "click GameControl SetForwardTrue", "run 1");
		Assert.Equal(10f, Number(Line(shown, "FrontWheelRight"), "steer"), 1);
		Assert.Equal(25f, Number(Line(shown, "BackWheelRight"), "motor"), 1);
	}

	[Fact]
	public void StandingInTheFuelStationRefuelsForMoneyAndTheCameraAndMarkerFollow() {
		// Ten seconds of driving bring the bus about 20 along, and both the map marker and the
		// camera follow it there.
		string[] shown = Show("", ToTown, "key UpArrow", "run 10", "release UpArrow", "enter fuel", "run 0.1");
		Assert.NotNull(Line(shown, "FuelImage"));
		Assert.Equal(20f, Number(Line(shown, "MarkerBus"), " at "), 1);
		Assert.Equal(20f, Number(Line(shown, "Main Camera"), " at "), 1);
		// A second in the station fills the tank back to 185 and costs some money, but never more
		// than 50 of the 100.
		shown = Show("", ToTown, "key UpArrow", "run 10", "release UpArrow", "enter fuel", "run 1");
		Assert.Equal(185f, Number(Line(shown, "FuelArrow"), "rot", 2), 1);
		Assert.Null(Line(shown, "FuelImage"));
		Assert.InRange(Number(Line(shown, "MoneyLabel"), "\""), 50f, 99f);
		Assert.Null(Line(Show("", ToTown, "key UpArrow", "run 10", "release UpArrow", "enter fuel", "run 0.1", "leave fuel"), "FuelImage"));
		// Runs with 0 to 3 NextCamera clicks show three views, and the fourth click returns to the
		// first.
		string[] cameras = Enumerable.Range(0, 4).Select(n => Line(Show("", ToTown, string.Concat(Enumerable.Repeat("click MainControl NextCamera\n", n)) + "run 0.1"), "Main Camera")).ToArray();
		Assert.Equal(3, cameras.Distinct().Count());
		Assert.Equal(cameras[0], cameras[3]);
	}

	[Fact]
	public void PassengersBoardAtTheFirstStopAndPayFromTheSecondOn() {
		// At the first stop passengers board but do not pay: the stop's sign goes, no passenger is
		// left behind x -30, and money and passages stay unchanged.
		string output = Play("", ToTown, Stop, "run 6", "run 10", "show");
		string[] shown = output.Split('\n');
		Assert.Null(Line(shown, "CashMeter"));
		Assert.DoesNotContain(shown, l => l.StartsWith("BusStop1") || l.StartsWith("Passenger") && Number(l, " at ") < -30f);
		Assert.Equal(("0", "100"), (Pref("passages1"), Pref("money")));
		output = Play("", ToTown, Stop, "run 6", "run 10", Stop, "run 0.1", "show");
		shown = LastShown(output);
		// The fare is 100 for each passenger waiting less 3 * 11; with 4 waiting that is 367.
		int fare = 100 * Waiting(output) - 3 * 11;
		Assert.Equal("CashText \"" + fare + "\"", Line(shown, "CashText"));
		Assert.Equal(("1", (100 + fare).ToString()), (Pref("passages1"), Pref("money")));
		// After unloading, the passengers shown are those waiting at the new stop.
		output = Play("", ToTown, Stop, "run 6", "run 10", Stop, "run 6", "run 5", "show");
		Assert.Equal(Waiting(output), Passengers(LastShown(output)));
	}

	[Fact]
	public void TheFareIsAtLeastFiftyAPassengerAndTheDoorOnlyShowsWhenSlow() {
		// After a 100 s trip the fare falls to its floor of 50 a passenger.
		string output = Play("", ToTown, Stop, "run 6", "run 100", Stop, "run 0.1", "show");
		Assert.Equal("CashText \"" + 50 * Waiting(output) + "\"", Line(LastShown(output), "CashText"));
		Assert.NotNull(Line(Show("", ToTown, "enter busstop", "run 0.1"), "DoorButton"));
		// The door button does not show when the bus enters a stop at speed.
		Assert.Null(Line(Show("", ToTown, "key UpArrow", "run 1", "enter busstop", "run 0.1"), "DoorButton"));
	}

	[Fact]
	public void HittingAPedestrianLosesAndCostsAHundred() {
		// The pedestrian is removed, and the lose panel shows this trip's zero cash and passages.
		string[] shown = Show("money=150", ToTown, "hit human", "run 0.1");
		Assert.Null(Line(shown, "Pedestrian"));
		Assert.NotNull(Line(shown, "LosePanel"));
		Assert.Equal("CashLoseLabel \"0\"", Line(shown, "CashLoseLabel"));
		Assert.Equal("PassagesLoseLabel \"0\"", Line(shown, "PassagesLoseLabel"));
		// Losing costs 100: 150 becomes 50, and the default 100 becomes 0.
		Assert.Equal("50", Pref("money"));
		Show("", ToTown, "hit human", "run 0.1");
		Assert.Equal("0", Pref("money"));
		// Restarting reloads game1 with the pedestrian back and no lose panel.
		shown = Show("", ToTown, "hit human", "run 0.1", "click MainControl RestartCurrentLevel", "run 0.1");
		Assert.Equal("game1", shown[0]);
		Assert.NotNull(Line(shown, "Pedestrian"));
		Assert.Null(Line(shown, "LosePanel"));
		// Going to the menu from the lost game opens the level choice.
		Assert.Equal("change_level", Show("", ToTown, "hit human", "run 0.1", "click MainControl GoToMenu", "run 0.1")[0]);
	}

	[Fact]
	public void AWallOnlyLosesAtSpeed() {
		// Standing against a wall does not lose; hitting it after a second of driving does.
		Assert.Null(Line(Show("", ToTown, "hit wall", "run 0.1"), "LosePanel"));
		Assert.NotNull(Line(Show("", ToTown, "key UpArrow", "run 1", "hit wall", "run 0.1"), "LosePanel"));
	}

	[Fact]
	public void PauseStopsTimeAndTheTutorialOpensAtTheFirstGameOnly() {
		// The first game opens the tutorial and hides the gas button, unless tutorial=1 says it
		// was seen.
		string[] shown = Show("", ToLevels, "click ChangeLevel OpenNextScene1", "run 0.1");
		Assert.NotNull(Line(shown, "TutorialPanel"));
		Assert.Null(Line(shown, "GasButton"));
		Assert.Null(Line(Show("tutorial=1", ToLevels, "click ChangeLevel OpenNextScene1", "run 0.1"), "TutorialPanel"));
		Assert.NotNull(Line(Show("", ToTown, "click MainControl OpenTutorialPanel"), "TutorialPanel"));
		// Time runs 0.5 s, then the pause panel stops it: a further second leaves the pedestrian
		// at 10.5 and the gas button hidden.
		shown = Show("", ToTown, "run 0.5", "click MainControl OpenPausePanel", "run 1");
		Assert.NotNull(Line(shown, "PausePanel"));
		Assert.Null(Line(shown, "GasButton"));
		Assert.Equal("CashPauseLabel \"0\"", Line(shown, "CashPauseLabel"));
		Assert.Equal(10.5f, Number(Line(shown, "Pedestrian"), " at ", 2), 1);
		// Closing the pause at once lets 0.5 s run, which brings the pedestrian to the same 10.5.
		shown = Show("", ToTown, "click MainControl OpenPausePanel", "click MainControl ClosePausePanel", "run 0.5");
		Assert.NotNull(Line(shown, "GasButton"));
		Assert.Equal(10.5f, Number(Line(shown, "Pedestrian"), " at ", 2), 1);
		// Opening and closing either panel while standing at a stop does not bring the door button
		// back.
		foreach (string panel in new[] { "PausePanel", "TutorialPanel" }) {
			Assert.Null(Line(Show("", ToTown, Stop, "run 1", "click MainControl Open" + panel, "click MainControl Close" + panel, "run 0.1"), "DoorButton"));
		}
		// Escape in a town opens the level choice.
		Assert.Equal("change_level", Show("", ToTown, "tap Escape")[0]);
	}

	[Fact]
	public void PedestriansWalkToAndFroTrafficDrivesAndTheMillTurns() {
		string[] shown = Show("", ToTown, "run 2");
		// After 2 s the pedestrian is at 12 and the windmill has turned 180; by 5 s the pedestrian
		// is at 12.8.
		Assert.Equal(12f, Number(Line(shown, "Pedestrian"), " at ", 2), 1);
		Assert.Equal(180f, Number(Line(shown, "Windmill"), "rot", 1), 1);
		Assert.Null(Line(shown, "TrafficCar"));
		// The traffic car is at about 30.4 after 0.5 s and gone by 2 s.
		Assert.InRange(Number(Line(Show("", ToTown, "run 0.5"), "TrafficCar"), " at ", 2), 30.3f, 30.5f);
		Assert.Equal(12.8f, Number(Line(Show("", ToTown, "run 5"), "Pedestrian"), " at ", 2), 1);
	}
}
