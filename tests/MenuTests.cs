/*
 * Drives the three menu scenes through the player and checks the panels shown, the scene opened
 * next and the prefs written. Purchases are checked both on screen and in the saved money and
 * ownership keys. Failing purchases must leave the prefs as they were.
 */
using System.Linq;
using Xunit;

// Jobs 1-3: the menu, the car choice and the level choice.
public class MenuTests : Game {
	[Fact]
	public void MenuWritesTheDefaultsOpensTheExitPanelAndQuits() {
		Assert.Null(Line(Show(""), "ExitPanel"));
		Assert.NotNull(Line(Show("", "click MenuScript OpenPanel"), "ExitPanel"));
		Assert.Null(Line(Show("", "click MenuScript OpenPanel", "click MenuScript ClosePanel"), "ExitPanel"));
		// With empty prefs, opening the menu writes these defaults: 100 money, the first bus
		// owned, the rest zero.
		Assert.Equal(new[] { "100", "1", "0", "0", "0", "0", "0", "0" },
			new[] { "money", "car1", "car2", "car4", "passages1", "passages4", "location2", "tutorial" }.Select(Pref));
		Assert.Equal("change_car", Show("", ToCars)[0]);
		// Closing the application ends the player before show prints the menu.
		Assert.DoesNotContain("menu", Play("", "click MenuScript CloseApplication", "show"));
	}

	[Fact]
	public void CarChoiceCyclesTheBusesAndBuysOneWithTheMoney() {
		// With the defaults the first bus is owned, so the next-scene button shows.
		string[] shown = Show("", ToCars);
		Assert.Equal("MoneyLabel \"100\"", Line(shown, "MoneyLabel"));
		Assert.Equal("PassagesLabel \"0\"", Line(shown, "PassagesLabel"));
		Assert.NotNull(Line(shown, "NextSceneButton"));
		// Going back from the first bus wraps to a locked bus priced 10000, which hides the
		// next-scene button and offers it for sale.
		shown = Show("", ToCars, "click ChangeCar PrevCar");
		Assert.Equal("PriceLabel \"10000\"", Line(shown, "PriceLabel"));
		Assert.NotNull(Line(shown, "ImageLocked"));
		Assert.NotNull(Line(shown, "BuyPanel"));
		Assert.Null(Line(shown, "NextSceneButton"));
		// The next bus costs 3000: 20000 money leaves 17000, and car2 is saved as owned.
		shown = Show("money=20000", ToCars, "click ChangeCar NextCar", "click ChangeCar BuyTheCar");
		Assert.Equal("MoneyLabel \"17000\"", Line(shown, "MoneyLabel"));
		Assert.Null(Line(shown, "ImageLocked"));
		Assert.Equal(("17000", "1"), (Pref("money"), Pref("car2")));
		Assert.Equal("change_level", Show("money=20000\ncar2=1", ToCars, "click ChangeCar NextCar", "click ChangeCar OpenNextScene", "run 0.1")[0]);
		// The second bus is saved as choice 1.
		Assert.Equal("1", Pref("selected_car"));
		// Escape from the car choice shows a banner and then the menu.
		Assert.Contains("banner shown\nmenu", Play("", ToCars, "tap Escape", "run 0.1", "show"));
	}

	[Fact]
	public void BuyingABusWithoutTheMoneyShowsTheNoMoneyPanelForASecond() {
		// The panel is still up at 0.9 s and gone by 1.1 s; money and ownership stay unchanged.
		Assert.NotNull(Line(Show("", ToCars, "click ChangeCar NextCar", "click ChangeCar BuyTheCar", "run 0.9"), "NoMoneyPanel"));
		Assert.Equal(("100", "0"), (Pref("money"), Pref("car2")));
		Assert.Null(Line(Show("", ToCars, "click ChangeCar NextCar", "click ChangeCar BuyTheCar", "run 1.1"), "NoMoneyPanel"));
	}

	[Fact]
	public void LevelChoiceBuysTheSecondTownAndOpensBoth() {
		Assert.Equal("game1", Show("", ToLevels, "click ChangeLevel OpenNextScene1", "run 0.1")[0]);
		Assert.Null(Line(Show("", ToLevels), "ButtonLevel2"));
		// The second town costs exactly 10000, so 10000 money leaves 0 and location2 is saved as
		// 1.
		string[] shown = Show("money=10000", ToLevels, "click ChangeLevel UnlockLocation");
		Assert.NotNull(Line(shown, "ButtonLevel2"));
		Assert.Null(Line(shown, "ButtonLocked"));
		Assert.Equal(("0", "1"), (Pref("money"), Pref("location2")));
		Assert.Equal("game2", Show("location2=1", ToLevels, "click ChangeLevel OpenNextScene2", "run 0.1")[0]);
		// Escape from the level choice goes back to the car choice.
		Assert.Equal("change_car", Show("", ToLevels, "tap Escape")[0]);
	}

	[Fact]
	public void UnlockingTheSecondTownWithoutTheMoneyShowsTheNoMoneyPanel() {
		// 9999 is one short of the price, so nothing is bought and the lock stays.
		string[] shown = Show("money=9999", ToLevels, "click ChangeLevel UnlockLocation");
		Assert.NotNull(Line(shown, "NoMoneyPanel"));
		Assert.NotNull(Line(shown, "ButtonLocked"));
		Assert.Equal(("9999", "0"), (Pref("money"), Pref("location2")));
	}
}
