using Xunit;

public class PlayerDataTests : GameTest
{
    [Fact]
    public void LastLevelOnlyRises()
    {
        Assert.Equal(1, M_GameData.getLastLevel());
        M_GameData.setLastLevel(4);
        M_GameData.setLastLevel(2);
        Assert.Equal(4, M_GameData.getLastLevel());
    }
}
