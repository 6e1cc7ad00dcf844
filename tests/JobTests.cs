using Xunit;

public class JobTests
{
    [Fact]
    public void StartShowsTheModeLevelsRulesAndAvatars()
    {
        string screen = Game.Start().Show();

        Assert.Contains("GameModeName_TMP: \"CLASSIC\"", screen);
        Assert.Contains("Level_1: button", screen);
        Assert.Contains("Rule_0_image: MissGates", screen);
        Assert.Contains("Bolt: button #FFCC00", screen);
        Assert.Contains("Nova: button #666666", screen);
    }
}
