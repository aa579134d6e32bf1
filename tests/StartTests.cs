using Example;
using Xunit;

public class StartTests : HostTest
{
    [Fact]
    public void IntroRegistersAndGoesThroughLoadingToMainScene()
    {
        Start();
        var text = log.ToString();
        Assert.Contains("request event : register, request msg : {\"user_no\":1,\"user_nick\":\"alice\"}", text);
        Assert.Contains("scene : LoadingScene", text);
        Assert.Contains("event : previous_data", text);
        Assert.Contains("scene : MainScene", text);
    }

    [Fact]
    public void RefusedRegisterStaysInIntroScene()
    {
        using var other = new Peer(game.Port, 2, "alice");
        Shell.Start(1, "alice", Urls);
        Assert.True(Until(() => log.ToString().Contains("Register refused : 0")));
        Frames(10);
        Assert.NotNull(Shell.Find("IntroSceneManager"));
        Assert.DoesNotContain("scene : LoadingScene", log.ToString());
    }
}
