using UnityEngine;
using Xunit;

public class FrontEndTests
{
	[Fact]
	public void MainMenuShowsItsBarsAndOptionsBackReturns()
	{
		Play.Start();
		Assert.True(Play.Shows("\"Race\"") && Play.Shows("\"Editor\"") && Play.Shows("\"Options\""));
		Assert.Contains(Play.Screen(), l => l.StartsWith("sprite logo"));
		Play.Tap("\"Options\"");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Game Options"));
		Play.Tap("\"Back\"");
		Play.Do("wait 2");
		Assert.True(Play.Shows("\"Editor\""));
	}
}
