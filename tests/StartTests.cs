/*
 * Tests startup. The first test checks the log for the register request, the LoadingScene, the
 * previous_data event and the MainScene. The second registers a Peer as "alice" first, so alice's
 * own register is refused and she stays on the intro scene. The third resets the host partway
 * through a game and expects a new start to go straight back to the board of room "1". Tests here
 * call Start or Shell.Start themselves.
 */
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
        // Taking the nick "alice" first makes the game's own register fail.
        using var other = new Peer(game.Port, 2, "alice");
        Shell.Start(1, "alice", Urls);
        Assert.True(Until(() => log.ToString().Contains("Register refused : 0")));
        // Runs ten more frames to show that the game does not move on to loading after the
        // refusal.
        Frames(10);
        Assert.NotNull(Shell.Find("IntroSceneManager"));
        Assert.DoesNotContain("scene : LoadingScene", log.ToString());
    }

    [Fact]
    public void AnUnfinishedGameLeadsBackToTheGameScene()
    {
        using var bob = new Peer(game.Port, 2, "bob");
        bob.Emit("create", "{\"room_id\":\"\",\"user_no\":2,\"user_nick\":\"bob\",\"room_title\":\"t\",\"room_turn\":20,\"room_player\":2,\"room_reward\":4000}");
        bob.Next("enter");
        Start();
        Shell.Execute("open Room");
        Assert.True(Until(() => Shell.Find("Camera/Room(Clone)/RoomsView/Rooms/1") != null));
        Shell.Execute("click Camera/Room(Clone)/RoomsView/Rooms/1");
        Shell.Execute("click Camera/Room(Clone)/Enter");
        Assert.True(Until(() => Text("Lobby/_countLabel") == "2"));
        bob.Emit("start", null);
        Assert.True(Until(() => Shell.Find("Board") != null));

        // Resets only the engine host; the game server still holds the started room.
        UnityEngine.Host.Reset();
        Shell.Start(1, "alice", Urls);
        Assert.True(Until(() => Shell.Find("Board") != null));
        Assert.Equal("1", GameManager.Instance.room_id);
    }
}
