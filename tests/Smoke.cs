using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void MainMenuOpens() => Assert.Contains("[New Game]", Do("show"));
}
