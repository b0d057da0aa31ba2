using Xunit;

[Collection("Game")]
public class StartTests
{
    [Fact]
    public void StartReachesTheConnectedMainMenuWithEnergyAndCoins()
    {
        using (var game = new GameRun())
        {
            game.Until(() => game.Shows("Canvas/LoginView/Battery/Charges/Text: 5") && game.Shows("Canvas/LoginView/Coins/Text: 0"));
            game.Until(() => Singleton<NetworkingBase>.Instance.isConnected);
        }
    }
}
