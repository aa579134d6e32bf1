/*
 * Tests the room list, room creation, the lobby, leaving a lobby and chat, with alice driven
 * through shell commands and other players played by Peer sockets. Every test begins with alice
 * registered and on the main scene. Each step emits a Peer packet or clicks a control and then
 * waits for the matching label before checking colours, GameManager fields or which objects exist.
 */
using Example;
using UnityEngine;
using Xunit;

public class RoomTests : HostTest
{
    const string Rooms = "Camera/Room(Clone)/RoomsView/Rooms/";

    public RoomTests() => Start();

    /// <summary>
    /// Every nick is sent with user_no 9 and the same turn and reward values; only the nick, the
    /// title derived from it and the player limit change.
    /// </summary>
    static string Create(string nick, int players) =>
        "{\"room_id\":\"\",\"user_no\":9,\"user_nick\":\"" + nick + "\",\"room_title\":\"" + nick + "'s\",\"room_turn\":20,\"room_player\":" + players + ",\"room_reward\":4000}";

    bool InScene(string root) => Until(() => Shell.Find(root) != null);

    [Fact]
    public void RoomListFollowsOthersAndEnterJoinsOnlyASelectedRoomWithRoom()
    {
        Run("open Room");
        Assert.True(Until("Camera/Room(Clone)/_emtLabel", "Empty"));
        using var bob = new Peer(game.Port, 2, "bob");
        using var carol = new Peer(game.Port, 3, "carol");
        using var dave = new Peer(game.Port, 4, "dave");
        bob.Emit("create", Create("bob", 2));
        // Rooms are expected to be numbered 1, 2 and 3 in the order they are created, with "1/2"
        // meaning one of two players.
        Assert.True(Until(Rooms + "1/_mbLabel", "1/2"));
        Assert.Equal("bob's", Text(Rooms + "1/_titleLabel"));
        carol.Emit("create", Create("carol", 3));
        Assert.True(Until(() => Shell.Find(Rooms + "2") != null));
        dave.Emit("create", Create("dave", 2));
        Assert.True(Until(() => Shell.Find(Rooms + "3") != null));
        carol.Emit("leave", null);
        // Carol was alone in room 2, so her leaving is expected to remove that entry; room 3 is
        // then expected at y -100.
        Assert.True(Until(() => Shell.Find(Rooms + "2") == null));
        Assert.Equal(-100f, Shell.Find(Rooms + "3").transform.localPosition.y);

        // Enter is clicked with no room selected; the later check that no Lobby exists shows that
        // nothing was joined.
        Run("click Camera/Room(Clone)/Enter");
        const string join = "{\"room_id\":\"1\",\"user_no\":3,\"user_nick\":\"carol\"}";
        carol.Emit("join", join);
        Assert.True(Until(Rooms + "1/_mbLabel", "2/2"));
        // A full room's member label is expected to turn red and go back to black once it has
        // space.
        Assert.Equal(Color.red, Tint<UILabel>(Rooms + "1/_mbLabel"));
        carol.Emit("leave", null);
        Assert.True(Until(Rooms + "1/_mbLabel", "1/2"));
        Assert.Equal(Color.black, Tint<UILabel>(Rooms + "1/_mbLabel"));
        Frames(3);
        Assert.Null(Shell.Find("Lobby"));

        carol.Emit("join", join);
        Assert.True(Until(Rooms + "1/_mbLabel", "2/2"));
        // Closing and reopening the list rebuilds it; the full room keeps a tint with no green.
        Run("click Camera/Room(Clone)/Close", "open Room");
        Frames(1);
        Assert.True(Until(Rooms + "1/_mbLabel", "2/2"));
        Assert.True(Tint<UILabel>(Rooms + "1/_mbLabel").g == 0f);
        Run("click " + Rooms + "1", "click Camera/Room(Clone)/Enter");
        Assert.Equal(Color.blue, Tint<UISprite>(Rooms + "1/background"));
        // Entering a selected full room is expected to mark the row blue and set room_id to "full"
        // without opening the lobby.
        Assert.Equal("full", GameManager.Instance.room_id);
        Frames(3);
        Assert.Null(Shell.Find("Lobby"));

        carol.Emit("leave", null);
        Assert.True(Until(Rooms + "1/_mbLabel", "1/2"));
        Run("click Camera/Room(Clone)/Close", "open Room");
        Frames(1);
        Assert.True(Until(Rooms + "1/_mbLabel", "1/2"));
        Run("click " + Rooms + "1", "click Camera/Room(Clone)/Enter");
        // Once carol has left, the same steps are expected to open the lobby with room_state 2,
        // and bob to receive a join packet naming alice.
        Assert.True(InScene("Lobby"));
        Assert.Equal(2, GameManager.Instance.room_state);
        Assert.True(Until("Lobby/_countLabel", "2"));
        bob.Next("join", "\"nickname\":\"alice\"");
    }

    [Fact]
    public void CreateRoomRefusesBadTitlesAndSetsOptionsFromTheToggles()
    {
        // An empty title and an eleven-character title are both expected to be refused, so
        // room_state stays 0.
        Run("open CreateRoom", "click Camera/CreateRoom(Clone)/Create", "type Camera/CreateRoom(Clone)/_titleInput ElevenChars", "click Camera/CreateRoom(Clone)/Create");
        Frames(2);
        Assert.Equal(0, GameManager.Instance.room_state);
        Run("click Camera/CreateRoom(Clone)/mem3", "click Camera/CreateRoom(Clone)/turn2", "click Camera/CreateRoom(Clone)/reward2",
            "type Camera/CreateRoom(Clone)/_titleInput Mine", "click Camera/CreateRoom(Clone)/Create");
        // The test expects mem3, turn2 and reward2 to give 4 players, 20 turns and a 5000 reward,
        // with room_state 1 after creating the room.
        Assert.Equal((4, 20, 5000, 1), (GameManager.Instance.roomPlayer, GameManager.Instance.roomTurn, GameManager.Instance.roomReward, GameManager.Instance.room_state));
        Assert.True(InScene("Lobby"));
        Assert.True(Until("Lobby/PlayersView/Players/alice/_nameLabel", "alice"));
        using var bob = new Peer(game.Port, 2, "bob");
        bob.Emit("list", null);
        // Bob's list packet confirms the server holds the new room with one of four players.
        Assert.Contains("\"room_title\":\"Mine\",\"room_turn\":20,\"players\":1,\"max_player\":4", bob.Next("list"));
    }

    [Fact]
    public void LobbyFollowsJoinsAndLeavesAndOnlyTheMasterOfAFullRoomStarts()
    {
        Run("open CreateRoom", "click Camera/CreateRoom(Clone)/mem1", "type Camera/CreateRoom(Clone)/_titleInput Duel", "click Camera/CreateRoom(Clone)/Create");
        Assert.True(Until("Lobby/_countLabel", "1"));
        Run("click Lobby/Start");
        // Starting a one-player room is expected only to log a message.
        Assert.Contains("Player not enough", log.ToString());
        using var bob = new Peer(game.Port, 2, "bob");
        bob.Emit("join", "{\"room_id\":\"1\",\"user_no\":2,\"user_nick\":\"bob\"}");
        Assert.True(Until("Lobby/_countLabel", "2"));
        Assert.False(Shell.Find("Lobby/PlayersView/Players/bob/_masterIcon").activeSelf);
        bob.Emit("leave", null);
        // Bob's entry is expected to be hidden rather than destroyed when he leaves.
        Assert.True(Until(() => !Shell.Find("Lobby/PlayersView/Players/bob").activeSelf));
        Assert.Equal("1", Text("Lobby/_countLabel"));
        bob.Emit("join", "{\"room_id\":\"1\",\"user_no\":2,\"user_nick\":\"bob\"}");
        Assert.True(Until("Lobby/_countLabel", "2"));
        // Bob is not the room master, so his start is expected to open no board; alice's click
        // then does.
        bob.Emit("start", null);
        Frames(5);
        Assert.Null(Shell.Find("Board"));
        Run("click Lobby/Start");
        Assert.True(InScene("Board"));
        bob.Next("start");
    }

    [Fact]
    public void ARefusedEnterAndQuitGoBackToTheMainScene()
    {
        // Sets up a lobby for room "99" directly; the test expects it to fall back to the main
        // scene.
        GameManager.Instance.room_id = "99";
        GameManager.Instance.room_state = 2;
        AutoFadeManager.LoadLevel("LobbyScene");
        Assert.True(InScene("Lobby"));
        Assert.True(InScene("AndroidPluginManager"));

        Run("open CreateRoom", "click Camera/CreateRoom(Clone)/mem2", "type Camera/CreateRoom(Clone)/_titleInput Trio", "click Camera/CreateRoom(Clone)/Create");
        Assert.True(Until("Lobby/_countLabel", "1"));
        Run("click Lobby/Quit");
        // Quit is expected to disable its own collider at once, before the scene changes back to
        // the main scene.
        Assert.False(Shell.Find("Lobby/Quit").GetComponent<Collider>().enabled);
        Assert.True(InScene("AndroidPluginManager"));
        Run("open Room");
        Assert.True(Until("Camera/Room(Clone)/_emtLabel", "Empty"));
    }

    [Fact]
    public void ChatGoesToEveryoneAndAWhisperOnlyToItsTargetInGreen()
    {
        using var bob = new Peer(game.Port, 2, "bob");
        // The test expects the Whisper button to send to the peer registered as "sample_player".
        using var target = new Peer(game.Port, 3, "sample_player");
        Run("type Camera/Chat/chatInput hello", "click Camera/Chat/Send");
        Assert.Contains("\"args\":[\"alice : hello\"]", bob.Next("chat"));
        // Sending is expected to clear the input field.
        Assert.Equal("", Shell.Find("Camera/Chat/chatInput").GetComponent<UIInput>().value);
        Assert.True(Until("Camera/Chat/received", "alice : hello"));

        Run("click Camera/Chat/Whisper", "type Camera/Chat/chatInput psst", "click Camera/Chat/Send");
        Assert.Contains("[[\"alice\",\"psst\"]]", target.Next("whisper"));
        target.Emit("chat", "{\"type\":\"whisper\",\"to_nickname\":\"alice\",\"message\":\"back\"}");
        Assert.True(Until("Camera/Chat/received", "sample_player : back"));
        // An incoming whisper is expected to be shown in green.
        Assert.Equal(Color.green, Tint<UILabel>("Camera/Chat/received"));
        bob.Emit("chat", "{\"type\":\"all\",\"to_nickname\":\"bob\",\"message\":\"hi\"}");
        Assert.True(Until("Camera/Chat/received", "bob : hi"));
        // Scans bob's untaken lines to check that the whisper reached only its target.
        Assert.DoesNotContain("whisper", string.Join("", bob.received));
    }
}
