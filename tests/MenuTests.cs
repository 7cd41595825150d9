using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void buyingACarTakesThePriceAndMakesItOwnedAndCurrent()
	{
		Play.start(1);
		Play.run("click OK let's start the game!", "click SHOP", "click BUY");
		Assert.Equal(300, Play.gm.getCurrentMoney());
		Assert.Equal(1, Play.gm.getPlayerCarsNumber());
		Assert.Equal(0, Play.gm.getCurrentCarId());
		Assert.Equal(300, PlayerPrefs.GetFloat("MONEY"));
		Assert.StartsWith("0", PlayerPrefs.GetString("OWNED_CARS"));
		Assert.Empty(EngineHost.errors);
	}
}
