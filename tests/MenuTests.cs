/*
 * Exercises the menu level through clicks and checks money, cars, parts, mines and options both on
 * screen and in PlayerPrefs, including saving, reloading, export and import. Export and import use
 * a DataServer started once in this process on a loopback port, whose URL is assigned to serverUrl
 * after each Play.start. In the persisted strings, each car is id/engine/wheels/weapon with -1 for
 * an empty slot, and cars are separated by ';'. Parts and mine counts are ';'-separated lists, and
 * loadStateFromString takes the fields joined by '|'.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void buyingACarTakesThePriceAndMakesItOwnedAndCurrent()
	{
		Play.start(1);
		Play.run("click OK let's start the game!", "click SHOP", "click BUY");
		// A new game holds 700; the first BUY takes a car for 400, leaving 300, and that car gets
		// id 0, becomes current and is written straight to PlayerPrefs.
		Assert.Equal(300, Play.gm.getCurrentMoney());
		Assert.Equal(1, Play.gm.getPlayerCarsNumber());
		Assert.Equal(0, Play.gm.getCurrentCarId());
		Assert.Equal(300, PlayerPrefs.GetFloat("MONEY"));
		Assert.StartsWith("0", PlayerPrefs.GetString("OWNED_CARS"));
		Assert.Empty(EngineHost.errors);
	}

	/// <summary>
	/// URL of the shared data server, set by the first dataServer call and returned by every later
	/// one.
	/// </summary>
	static string server;

	/// <summary>The data server stand-in, listening in this process on a free loopback port.</summary>
	static string dataServer()
	{
		if (server != null) return server;
		// Binding port 0 lets the OS choose a free port; the listener is stopped at once so the
		// data server can bind the same port itself.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		string url = "http://127.0.0.1:" + port + "/";
		// A background thread, so the serving loop does not keep the test process alive.
		new Thread(() => DataServer.run(url, null)) { IsBackground = true }.Start();
		// Connects every 20 ms, up to 100 tries, until the server accepts; the URL is returned and
		// cached even if no attempt succeeded.
		for (int i = 0; i < 100; i++)
			try { new TcpClient("127.0.0.1", port).Dispose(); break; } catch (SocketException) { Thread.Sleep(20); }
		return server = url;
	}

	/// <summary>
	/// Accepting the news dialog and waiting a second lands on the main view.
	/// </summary>
	static void toMainView() { Play.run("click OK let's start the game!", "wait 1"); }

	/// <summary>
	/// Text of the first drawn element beginning with the prefix, for messages whose tail varies;
	/// with no match the lookup yields null and .text throws.
	/// </summary>
	static string shown(string start) { return EngineHost.drawn.Find(d => d.text != null && d.text.StartsWith(start)).text; }

	[Fact]
	public void newsShowsOnTheFirstStartAndLeadsToTheMainView()
	{
		Play.start(1);
		// The news dialog shows only on a first start; after a restart with keepPrefs it must stay
		// hidden.
		Assert.True(Play.shows("NEWS"));
		toMainView();
		Assert.False(Play.shows("NEWS"));
		Assert.True(Play.shows("SHOP") && Play.shows("OPTIONS"));
		Play.start(1, keepPrefs: true);
		Assert.False(Play.shows("NEWS"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void shopShowsCategoriesPagesAndDetailsAndABoughtItemStaysSold()
	{
		Play.start(1);
		toMainView();
		// '>' moves the car list to its second page, 2/2, where RACER is listed; '?' on the
		// weapons page opens the details of a weapon.
		Play.run("click SHOP", "wait 1", "click >");
		Assert.True(Play.shows("RACER") && Play.shows("2/2"));
		Play.run("click PARTS");
		Assert.True(Play.shows("PARTS TO BUY") && Play.shows("TURBO ENGINE"));
		Play.run("click WEAPONS", "click ?");
		Assert.True(Play.shows("SHOOT FORCE: 1000 kN"));
		// After the purchases, BUGGY must be gone from the car list while PICKUP is still offered.
		Play.run("click BACK TO SHOP", "click CARS", "click BUY", "click BUY", "click NO", "wait 1");
		Assert.False(Play.shows("BUGGY"));
		Assert.True(Play.shows("PICKUP"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void tooLittleMoneyAsksToBuyMoneyAndBuysNothing()
	{
		Play.start(1);
		toMainView();
		// RACER costs more than the 700 of a new game, so BUY only asks about buying money; money
		// and car count stay as they were, and YES opens the money packs.
		Play.run("click SHOP", "wait 1", "click >", "click BUY");
		Assert.True(Play.shows("YOU DON'T HAVE ENOUGH MONEY"));
		Assert.Equal(700, Play.gm.getCurrentMoney());
		Assert.Equal(0, Play.gm.getPlayerCarsNumber());
		Play.run("click YES");
		Assert.True(Play.shows("CHOOSE AMOUNT") && Play.shows("5000 MONEY FOR 5"));
	}

	[Fact]
	public void buyingMoneyFailsUnpaidAndAddsTheAmountWhenPaid()
	{
		Play.start(1);
		toMainView();
		// With testPurchasesPay off the purchase waits and then fails, adding nothing.
		Play.run("click SHOP", "wait 1", "click GET MORE MONEY", "click 5000");
		Assert.True(Play.shows("PLEASE WAIT..."));
		Play.run("wait 1");
		Assert.True(Play.shows("Sorry, your purchase failed"));
		Assert.Equal(700, Play.gm.getCurrentMoney());
		// The flag is static, so finally turns it off again even if a step throws, keeping later
		// tests on the unpaid path; the paid purchase adds 5000 to 700.
		OuyaSDK.testPurchasesPay = true;
		try { Play.run("click BACK TO SHOP", "wait 1", "click GET MORE MONEY", "click 5000", "wait 1"); }
		finally { OuyaSDK.testPurchasesPay = false; }
		Assert.True(Play.shows("Now you have 5700"));
		Assert.Equal(5700, PlayerPrefs.GetFloat("MONEY"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void garageSelectsAndSellsCarsAndAsksForACarWhenNoneIsLeft()
	{
		Play.start(1);
		toMainView();
		// With 2700 the two cheapest cars are bought and the second, id 1, becomes current; SELECT
		// CAR from the details view switches back to id 0.
		Play.gm.increaseMoney(2000);
		Play.run("click SHOP", "wait 1", "click BUY", "click BUY", "click RETURN TO GAME", "wait 1", "click CARS", "wait 1");
		Assert.Equal(1, Play.gm.getCurrentCarId());
		Play.run("click DETAILS");
		Assert.True(Play.shows("ENGINE: REGULAR") && Play.shows("TOP SPEED: 40 mph"));
		Play.run("click BACK TO CARS", "click SELECT CAR");
		Assert.Equal(0, PlayerPrefs.GetInt("CURRENT_CAR_ID"));
		for (int left = 1; left >= 0; left--)
		{
			Play.run("click SELL CAR", "wait 1");
			// The offer is the first run of digits in the customer message; the sale must add
			// exactly that to the money and leave one car fewer.
			float offer = float.Parse(Regex.Match(shown("THERE IS CUSTOMER"), @"\d+").Value), money = Play.gm.getCurrentMoney();
			Play.run("click YES", "wait 1");
			Assert.Equal(money + offer, PlayerPrefs.GetFloat("MONEY"));
			Assert.Equal(left, Play.gm.getPlayerCarsNumber());
		}
		// Selling the last car leaves no current car, shown as -1, and the garage then asks for a
		// car.
		Assert.Equal(-1, Play.gm.getCurrentCarId());
		Play.run("click RETURN", "wait 1", "click CARS");
		Assert.True(Play.shows("BUY A CAR FIRST!"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void tuningMountsAndUnmountsPartsAndSavesThem()
	{
		Play.start(1);
		toMainView();
		Play.gm.increaseMoney(2000);
		Play.run("click SHOP", "wait 1", "click BUY", "click PARTS", "click BUY", "click >", "click BUY",
			"click WEAPONS", "click BUY", "click RETURN TO GAME", "wait 1", "click TUNING", "wait 1");
		// The CHANGE buttons of ENGINE, WHEELS and WEAPON.
		Play.run("tap 1100 290", "click TURBO ENGINE", "wait 1", "tap 1100 360", "click RACING WHEELS", "wait 1", "tap 1100 425", "click MACHINE GUN", "wait 1");
		Assert.True(Play.shows("TOP SPEED: 50 mph") && Play.shows("MAX WHEEL TURN: 40") && Play.shows("WEAPON: MACHINE GUN"));
		// Car 0 now carries engine 10, wheels 21 and weapon 30.
		Assert.Equal("0/10/21/30", PlayerPrefs.GetString("OWNED_CARS"));
		// Choosing REGULAR unmounts the engine: its slot is saved as -1 and the car's topSpeed
		// drops from 50 to 40.
		Play.run("tap 1100 290", "click REGULAR", "wait 1");
		Assert.True(Play.shows("ENGINE: REGULAR") && Play.shows("TOP SPEED: 40 mph"));
		Assert.Equal(40, Play.gm.getCurrentPlayerCar().GetComponent<EigCar>().topSpeed);
		Assert.Equal("0/-1/21/30", PlayerPrefs.GetString("OWNED_CARS"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void optionsStartANewGameShowTheProfileAndSaveSoundAndControls()
	{
		Play.start(1);
		toMainView();
		Play.gm.storeRacePrize(0, 1);
		Play.run("click SHOP", "wait 1", "click BUY", "click RETURN TO GAME", "wait 1", "click OPTIONS", "wait 1", "click PROFILE");
		Assert.True(Play.shows("Money: 300") && Play.shows("Fame: 2700"));
		// NEW GAME after YES must restore the start state: the first title, 700 money, no cars and
		// no gold.
		Play.run("click BACK", "wait 1", "click NEW GAME", "click YES", "wait 1", "click OPTIONS", "wait 1", "click PROFILE");
		Assert.True(Play.shows("GRIMMY ROOKIE") && Play.shows("Money: 700"));
		Assert.Equal(0, Play.gm.getPlayerCarsNumber());
		Assert.Equal(0, Play.gm.getPrizesNumber(PrizeType.GOLD));
		Play.run("click BACK", "wait 1", "click SOUND/MUSIC", "wait 1", "click TURN SOUND OFF", "click TURN MUSIC OFF");
		Assert.True(Play.shows("TURN SOUND ON") && Play.shows("TURN MUSIC ON"));
		// Turning sound and music off stores 1 under both keys.
		Assert.Equal(1, PlayerPrefs.GetInt("SOUND"));
		Assert.Equal(1, PlayerPrefs.GetInt("MUSIC"));
		Play.run("click BACK", "wait 1", "click CONTROLS", "wait 1", "click STEERING WHEEL", "slider 8", "click BACK");
		Assert.Equal((int)SteeringMethod.STEERING_WHEEL, PlayerPrefs.GetInt("CURRENT_CONTROL_ID"));
		// Sensitivity is stored per steering method under SENSITIVITY plus the method's int value;
		// slider 8 reads back as 0.8 within three decimals.
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("SENSITIVITY" + (int)SteeringMethod.STEERING_WHEEL), 3);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void exportShowsACodeThatRestoresTheGameInAnotherSave()
	{
		Play.start(1);
		Play.gm.serverUrl = dataServer();
		toMainView();
		Play.gm.increaseMoney(1000);
		Play.run("click SHOP", "wait 1", "click BUY", "click PARTS", "click BUY", "click WEAPONS", "click >", "click BUY", "click RETURN TO GAME", "wait 1");
		Play.gm.mountPartToCarById(10, 0);
		Play.gm.storeRacePrize(2, 2);
		Play.run("click OPTIONS", "wait 1", "click EXPORT", "wait 1");
		// The code is whatever follows the last newline; with no newline LastIndexOf gives -1 and
		// the whole text is taken. It must be eight capital letters.
		string text = shown("Data export successful!"), code = text.Substring(text.LastIndexOf('\n') + 1);
		Assert.Matches("^[A-Z]{8}$", code);
		// A fresh start without keepPrefs, then importing the code, must restore 900 money, the
		// current car with engine 10, one mine and the silver.
		Play.start(1);
		Play.gm.serverUrl = dataServer();
		toMainView();
		Play.run("click OPTIONS", "wait 1", "click IMPORT", "wait 1", "type " + code, "click YES", "wait 1");
		Assert.True(Play.shows("Game state imported successfully!"));
		Assert.Equal(900, Play.gm.getCurrentMoney());
		Assert.Equal(0, Play.gm.getCurrentCarId());
		Assert.Equal(10, Play.gm.getCurrentPlayerCar().GetComponent<EigCar>().getEngineItem().id);
		Assert.Equal(1, Play.gm.getMinesNumberForMine(0));
		Assert.Equal(1, Play.gm.getPrizesNumber(PrizeType.SILVER));
		// A wrong code must show the import error and leave the money untouched.
		Play.run("click BACK TO GAME", "wait 1", "click OPTIONS", "wait 1", "click IMPORT", "wait 1", "type WRONGCODE", "click YES", "wait 1");
		Assert.True(Play.shows("There are problems importing data."));
		Assert.Equal(900, Play.gm.getCurrentMoney());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void aSoldCarAnImportAndANewGameLeaveNoPartsOrMinesBehind()
	{
		Play.start(1);
		Play.gm.serverUrl = dataServer();
		toMainView();
		// The code is exported while only car 0 is owned, with nothing mounted.
		Play.run("click SHOP", "wait 1", "click BUY", "click RETURN TO GAME", "wait 1", "click OPTIONS", "wait 1", "click EXPORT", "wait 1");
		string text = shown("Data export successful!"), code = text.Substring(text.LastIndexOf('\n') + 1);
		Play.gm.increaseMoney(2000);
		// Buys car 1 and a turbo engine, mounts the engine on car 1 and sells that car.
		Play.run("click BACK TO GAME", "wait 1", "click SHOP", "wait 1", "click BUY", "click PARTS", "click BUY", "click RETURN TO GAME", "wait 1",
			"click TUNING", "wait 1", "tap 1100 290", "click TURBO ENGINE", "wait 1", "click RETURN", "wait 1", "click CARS", "wait 1", "click SELL CAR", "wait 1", "click YES", "wait 1");
		EigCar buggy = Play.gm.getCarPrefabById(0).GetComponent<EigCar>();
		// The sold car's prefab must lose its engine, while the engine stays available and is
		// mounted next on car 0.
		Assert.Null(Play.gm.getCarPrefabById(1).GetComponent<EigCar>().getEngineItem());
		Play.run("click RETURN", "wait 1", "click TUNING", "wait 1", "tap 1100 290", "click TURBO ENGINE", "wait 1");
		Assert.Equal(10, buggy.getEngineItem().id);
		Play.run("click RETURN", "wait 1", "click OPTIONS", "wait 1", "click IMPORT", "wait 1", "type " + code, "click YES", "wait 1");
		Assert.True(Play.shows("Game state imported successfully!"));
		// The import strips that engine from car 0 again and saves car 0 bare.
		Assert.Null(buggy.getEngineItem());
		Assert.Equal("0/-1/-1/-1", PlayerPrefs.GetString("OWNED_CARS"));
		Play.run("click BACK TO GAME", "wait 1", "click SHOP", "wait 1", "click WEAPONS", "click >", "click BUY", "click RETURN TO GAME", "wait 1");
		Assert.Equal(1, Play.gm.getMinesNumberForMine(0));
		Play.run("click OPTIONS", "wait 1", "click NEW GAME", "click YES", "wait 1");
		// A mine bought after the import must vanish on NEW GAME, both in memory and in
		// C_AND_G_MINES.
		Assert.Equal(0, Play.gm.getMinesNumberForMine(0));
		Assert.Equal("0;0;0;0;0", PlayerPrefs.GetString("C_AND_G_MINES"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void goOpensTheMapOnlyWithACar()
	{
		Play.start(1);
		toMainView();
		// Without a car GO only shows a prompt and the menu level stays loaded; with a car it
		// loads the map, level 2.
		Play.run("click GO");
		Assert.True(Play.shows("BUY A CAR FIRST!"));
		Assert.Equal(1, Application.loadedLevel);
		Play.run("click BACK", "wait 1", "click SHOP", "wait 1", "click BUY", "click RETURN TO GAME", "wait 1", "click GO", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(Play.shows("CHOOSE YOUR LEVEL"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void iLikeAddonAndNoAdsVersionOpenTheirLinks()
	{
		Play.start(1);
		toMainView();
		Play.run("click I LIKE", "click ADDON", "click SHOP", "wait 1", "click NO ADS VERSION");
		// Three links are expected, in click order; the SHOP click between them opens none.
		Assert.Equal(3, EngineHost.openedUrls.Count);
		Assert.StartsWith("http://www.facebook.com/plugins/like.php", EngineHost.openedUrls[0]);
		Assert.Equal("market://details?id=com.example.drawwars", EngineHost.openedUrls[1]);
		Assert.Equal("market://details?id=com.example.carsandgunsvip", EngineHost.openedUrls[2]);
	}

	[Fact]
	public void escapeReturnsToTheMainViewAndQuitsFromIt()
	{
		Play.start(1);
		toMainView();
		// Escape from OPTIONS returns to the main view without quitting; escape on the main view
		// requests a quit.
		Play.run("click OPTIONS", "wait 1", "press escape", "wait 1");
		Assert.False(Play.shows("NEW GAME"));
		Assert.True(Play.shows("SHOP"));
		Assert.False(EngineHost.quitRequested);
		Play.run("press escape");
		Assert.True(EngineHost.quitRequested);
	}

	[Fact]
	public void theSavedGameIsLoadedAtTheNextStart()
	{
		Play.start(1);
		toMainView();
		GameManagerScript gm = Play.gm;
		// 700 minus 250 leaves 450 to be read back after the restart.
		gm.decreaseMoney(250);
		gm.addCarById(0);
		gm.addCarById(1);
		gm.setCurrentCarId(0);
		gm.addPartById(10);
		gm.addPartById(40);
		gm.mountPartToCarById(10, 0);
		// persistState runs before the prize, record, music and control changes, so those must be
		// saved by their own calls to survive the restart.
		gm.persistState();
		gm.storeRacePrize(0, 1);
		gm.storeLocalRecord(0, 75.5f);
		Play.run("click OPTIONS", "wait 1", "click SOUND/MUSIC", "wait 1", "click TURN MUSIC OFF", "click BACK", "wait 1",
			"click CONTROLS", "wait 1", "click TILT!", "slider 3", "click BACK");
		Play.start(1, keepPrefs: true);
		gm = Play.gm;
		Assert.Equal(450, gm.getCurrentMoney());
		Assert.Equal(2, gm.getPlayerCarsNumber());
		Assert.Equal(0, gm.getCurrentCarId());
		Assert.Equal(10, gm.getCurrentPlayerCar().GetComponent<EigCar>().getEngineItem().id);
		// Part 40 is counted as one mine for mine 0 rather than kept as a part.
		Assert.Equal(1, gm.getMinesNumberForMine(0));
		Assert.Equal(1, gm.getPrizesNumber(PrizeType.GOLD));
		Assert.Equal(75.5f, gm.loadBestTimeForTrack(0));
		Assert.Equal(SteeringMethod.TILT, gm.getSteeringMethod());
		// Slider 3 on TILT reads back as 0.3 within three decimals.
		Assert.Equal(0.3f, gm.getCurrentControlSensitivity(), 3);
		Assert.False(gm.shouldMusicPlay());
		Assert.True(gm.shouldMusicSound());
		Play.run("wait 1", "click CARS", "wait 1", "click DETAILS");
		Assert.True(Play.shows("ENGINE: TURBO ENGINE") && Play.shows("TOP SPEED: 50 mph"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void persistStringsHoldCarsPartsAndMinesAndAreReadBack()
	{
		Play.start(1);
		GameManagerScript gm = Play.gm;
		gm.addCarById(2);
		gm.addPartById(20);
		gm.addPartById(31);
		gm.addPartById(40);
		gm.addPartById(40);
		gm.mountPartToCarById(31, 2);
		gm.persistState();
		// Car 2 with weapon 31 is saved as 2/-1/-1/31.
		Assert.Equal("2/-1/-1/31", PlayerPrefs.GetString("OWNED_CARS"));
		// OWNED_PARTS lists 31 even while it is mounted; the two 40s go to the mines string
		// instead, as a count of 2 in its first slot.
		Assert.Equal("20;31", PlayerPrefs.GetString("OWNED_PARTS"));
		Assert.Equal("2;0;0;0;0", PlayerPrefs.GetString("C_AND_G_MINES"));
		Assert.Equal(2, PlayerPrefs.GetInt("CURRENT_CAR_ID"));
		// The fields are cars, parts, current car, money, mines and prizes. Car 1 has engine 11
		// and wheels 20 and car 3 is bare; the current car is 3, with 1234 money and 4 of mine 0.
		// Prize codes 1, 2 and 3 give one of each kind.
		Assert.True(gm.loadStateFromString("1/11/20/-1;3/-1/-1/-1|11;20|3|1234|4|1;2;3"));
		Assert.Equal(2, gm.getPlayerCarsNumber());
		Assert.Equal(3, gm.getCurrentCarId());
		Assert.Equal(1234, gm.getCurrentMoney());
		Assert.Equal(4, gm.getMinesNumberForMine(0));
		EigCar car = gm.getPlayerCarById(1).GetComponent<EigCar>();
		Assert.Equal(11, car.getEngineItem().id);
		Assert.Equal(20, car.getWheelItem().id);
		// Loading replaces the earlier state instead of merging, so part 31 is gone, and the
		// loaded cars are written back to OWNED_CARS.
		Assert.Null(gm.getPlayerPartById(31));
		Assert.Equal(new[] { 1, 1, 1 }, gm.calculateCurrentPrizes());
		Assert.Equal("1/11/20/-1;3/-1/-1/-1", PlayerPrefs.GetString("OWNED_CARS"));
	}

	[Fact]
	public void importOfABadCodeFails()
	{
		Play.start(1);
		Play.gm.serverUrl = dataServer();
		string answer = null;
		// An unknown code must reach the callback as "error"; runSeconds advances the engine so
		// the request completes before the check.
		Play.gm.performDataImport("NOSUCHCODE", c => answer = c);
		EngineHost.runSeconds(0.5f);
		Assert.Equal("error", answer);
		Play.gm.serverUrl = "http://127.0.0.1:1/";
		// A request to an address where it fails must also end in the error callback.
		Play.gm.performDataImport("ABCDEFGH", c => answer = c + "!");
		EngineHost.runSeconds(0.5f);
		Assert.Equal("error!", answer);
		// Malformed strings, including a prize list holding x, return false and change nothing:
		// money stays 700 and OWNED_CARS stays empty.
		Assert.False(Play.gm.loadStateFromString("NOT A SAVED STATE"));
		Assert.False(Play.gm.loadStateFromString("0/-1/-1/-1||0|900|1|0;x"));
		Assert.Equal(700, Play.gm.getCurrentMoney());
		Assert.Equal("", PlayerPrefs.GetString("OWNED_CARS"));
		// Money is kept as a float, so a save with cents comes back whole.
		Assert.True(Play.gm.loadStateFromString("0/-1/-1/-1||0|712.5|1|0"));
		Assert.Equal(712.5f, Play.gm.getCurrentMoney());
	}
}
