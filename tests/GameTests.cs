/*
 * Tests the board and fight flow by feeding server events into the game through the shell's "push"
 * command and then checking labels, GameManager fields and which objects are active. Push waits
 * until the log records the event and two more frames have run, so each assertion sees the scene
 * after it has handled the event. The second test sets up a real two-player room with a Peer
 * before the board opens. It then plays out a fight by sending animation and trigger messages to
 * the model objects in a fixed order, checking animator flags and states after each step.
 */
using Example;
using UnityEngine;
using Xunit;

public class GameTests : HostTest
{
    /// <summary>
    /// Every test starts out registered as player 1, "alice", with the main scene already loaded.
    /// </summary>
    public GameTests() => Start();

    /// <summary>
    /// The trailing comma in the log match means an event whose name merely begins with evt cannot
    /// end the wait early.
    /// </summary>
    void Push(string evt, string args)
    {
        Run("push " + evt + " " + args);
        Assert.True(Until(() => log.ToString().Contains("event : " + evt + ",") && Settled()));
    }

    /// <summary>
    /// Because of the &amp;&amp; in Push, this runs only after the log line has shown up. It steps
    /// two frames and then returns true, so the wait finishes once the handlers have had those
    /// frames.
    /// </summary>
    static bool Settled()
    {
        Frames(2);
        return true;
    }

    [Fact]
    public void BoardEventsShowTheirResults()
    {
        // Loads the game scene directly rather than going through a lobby, so the board events
        // below arrive with no room set up.
        AutoFadeManager.LoadLevel("GameScene");
        Assert.True(Until(() => Shell.Find("Board") != null));
        Push("change_turn", "[{\"nickname\":\"bob\"}]");
        Assert.Equal("Turn : bob", Text("Board/_turnLabel"));
        Assert.Equal("bob", Object.FindObjectOfType<GameSceneManager>().turn_nickname);
        Push("create_rand_array", "[[\"bob\",\"alice\"]]");
        Assert.Equal("Order : bob > alice", Text("Board/_orderLabel"));
        Push("dice_value", "[{\"nickname\":\"bob\",\"dice\":4}]");
        Assert.Equal("bob : dice 4", Text("Board/_valueLabel"));
        Push("nowindex_value", "[{\"nickname\":\"bob\",\"index\":9}]");
        Assert.Equal("bob : index 9", Text("Board/_valueLabel"));
        Push("get_new_card", "[{\"no\":4}]");
        // Card number 4 is expected to create a card object named "4", so the same number is used
        // for the label path and the click.
        Assert.Equal("Tide Serpent", Text("Board/CardsView/Cards/4/name"));
        Run("click Board/CardsView/Cards/4");
        Assert.Equal(4, GameManager.Instance.SelCard);
        // Choosing a card is expected to store its number in SelCard and hide the card list, and
        // choice_card is expected to show the list again.
        Assert.False(Shell.Find("Board/CardsView/Cards").activeSelf);
        Push("choice_card", "[{}]");
        Assert.True(Shell.Find("Board/CardsView/Cards").activeSelf);
        // Two field entries are sent, and the label is expected to show the last one (index 5),
        // not index 1.
        Push("field_state", "[{\"index\":1,\"owner\":\"bob\",\"monster\":2,\"level\":1},{\"index\":5,\"owner\":\"alice\",\"monster\":3,\"level\":1}]");
        Assert.Equal("Field 5 : alice / monster 3 / Lv.1", Text("Board/_fieldLabel"));
        Push("disposition_monster", "[{\"index\":6,\"owner\":\"bob\",\"monster\":1,\"level\":1}]");
        Assert.Equal("Field 6 : bob / monster 1 / Lv.1", Text("Board/_fieldLabel"));
        Push("upgrade_field", "[{\"index\":6,\"owner\":\"bob\",\"monster\":1,\"level\":2}]");
        Assert.Equal("Field 6 : bob / monster 1 / Lv.2", Text("Board/_fieldLabel"));
        Push("Tax", "[{\"nickname\":\"alice\",\"owner\":\"bob\",\"tax\":250}]");
        Assert.Equal("alice paid 250 to bob", Text("Board/_taxLabel"));
        Push("sync_time", "[{\"time\":17}]");
        Assert.Equal("17", Text("Board/_timeLabel"));
        Push("deck_list", "[{\"no\":2},{\"no\":5}]");
        Assert.Equal(new[] { 2, 5 }, GameManager.Instance.deckList);
        // The Profile window is opened first so that change_deck has a Profile(Clone) label to
        // write to; the names come out in the order sent, 6 and then 1.
        Run("open Profile");
        Push("change_deck", "[{\"no\":6},{\"no\":1}]");
        Assert.Equal("Magma Drake, Gale Hawk", Text("Camera/Profile(Clone)/_deckLabel"));
    }

    [Fact]
    public void AFightIsJudgedPlayedOutAndReturnsToTheBoard()
    {
        // mem1 gives a room where one joining peer makes the count 2, which Lobby/Start needs
        // before it opens the board.
        Run("open CreateRoom", "click Camera/CreateRoom(Clone)/mem1", "type Camera/CreateRoom(Clone)/_titleInput Duel", "click Camera/CreateRoom(Clone)/Create");
        Assert.True(Until("Lobby/_countLabel", "1"));
        using var bob = new Peer(game.Port, 2, "bob");
        bob.Emit("join", "{\"room_id\":\"1\",\"user_no\":2,\"user_nick\":\"bob\"}");
        Assert.True(Until("Lobby/_countLabel", "2"));
        Run("click Lobby/Start");
        Assert.True(Until(() => Shell.Find("Board") != null));
        // Set before the fight so that the reset to 0 at the end of the fight can be seen.
        GameManager.Instance.SelCard = 3;
        Push("change_turn", "[{\"nickname\":\"alice\"}]");
        // The fight event is expected to show the FightScene with its Water object and to create
        // one model each under Attacker and Defender, with the clone names checked below.
        Push("Fight", "[{\"type\":1,\"my\":1,\"myGrade\":2,\"myType\":1,\"enemy\":2,\"enemyGrade\":1,\"enemyType\":2}]");
        Assert.True(Shell.Find("FightScene").activeSelf);
        Assert.True(Shell.Find("FightScene/Water").activeSelf);
        Assert.NotNull(Shell.Find("FightScene/Attacker/1_1(Clone)"));
        Assert.NotNull(Shell.Find("FightScene/Defender/2_1(Clone)"));

        Run("click FightScene/Rock");
        Assert.False(Shell.Find("FightScene/Paper").activeSelf);
        bob.Emit("fight_type", "{\"fightType\":\"2\",\"card\":0}");
        // Bob's fight_type reply is expected to carry winner "E" once both sides have chosen.
        Assert.Contains("\"winner\":\"E\"", bob.Next("fight_type"));
        var attacker = Shell.Find("FightScene/Attacker");
        var body = Shell.Find("FightScene/Attacker/Model").GetComponent<Animator>();
        // The attacker's model should be set to Run and the attacker moved forward past z -5; it
        // is checked back at (0, 0, -5) once the fight is over.
        Assert.True(Until(() => body.GetBool("Run") && attacker.transform.localPosition.z > -5f));
        Assert.True(Shell.Find("FightScene/Defender/Model").GetComponent<Animator>().GetBool("Atk1"));

        // Simulates the attacker's model touching the defender, which should stop the run and
        // start the first attack.
        Run("send FightScene/Attacker/Model OnTriggerEnter FightScene/Defender/Model");
        Assert.False(attacker.GetComponent<StateManager>().stop);
        Assert.True(body.GetBool("Atk1") && !body.GetBool("Run"));
        Run("send FightScene/Defender/Model NextAttack 0");
        Assert.Equal(ANI_STATE.Dmg, Shell.Find("FightScene/Defender").GetComponent<StateManager>().playerState);
        Run("send FightScene/Attacker/Model NextAttack 0", "send FightScene/Attacker/Model Finish");
        Assert.True(body.GetBool("Atk2"));
        Assert.Equal(ANI_STATE.Die1, Shell.Find("FightScene/Defender").GetComponent<StateManager>().playerState);
        Run("send FightScene/Defender/Model ResetAni", "send FightScene/Attacker/Model ResetAni", "send FightScene/Defender/Model FightEnd");
        Assert.True(Shell.Find("FightScene/Defender/Model").GetComponent<Animator>().GetBool("Die1"));
        Assert.True(body.GetBool("Idle"));
        // The win screen must stay hidden after the defender's FightEnd and appear only after the
        // attacker's FightEnd.
        Assert.False(Shell.Find("FightScene/WinUI").activeSelf);
        Run("send FightScene/Attacker/Model FightEnd");
        Assert.True(Shell.Find("FightScene/WinUI").activeSelf);
        // Leaving the fight is expected to write Win on the board, hide the FightScene, clear
        // SelCard and put the attacker back at its starting position.
        Assert.True(Until("Board/_resultLabel", "Win"));
        Assert.False(Shell.Find("FightScene").activeSelf);
        Assert.Equal(0, GameManager.Instance.SelCard);
        Assert.Equal(new Vector3(0f, 0f, -5f), attacker.transform.localPosition);
    }
}
