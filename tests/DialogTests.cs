/*
 * Drives the dialogs end to end through HostTest. Each test calls Start from its constructor, and
 * xUnit builds a new instance for every test. Run issues text commands (open, click, send, type,
 * key). The test then checks the object tree, found by slash paths in which a suffix such as [1]
 * tells apart children of the same name, and the console log. Results that hang on a web or
 * game-server reply arrive frames later, so they are waited for with Until rather than read at
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Example;
using UnityEngine;
using Xunit;

public class DialogTests : HostTest
{
    public DialogTests() => Start();

    /// <summary>
    /// A grid that is not built yet gives null from Find, and the ?. and ?? turn that into 0, so an
    /// Until on a cell count simply keeps waiting instead of throwing.
    /// </summary>
    static int Cells(string grid) => Shell.Find(grid)?.GetComponent<UIGrid>().GetChildList().Count ?? 0;

    [Fact]
    public void AchievementsFillTheirTabsAndAClickCompletes()
    {
        Run("open Achievement");
        const string d = "Camera/Achievement(Clone)/DView/D/";
        // The tabs fill only after the mission data arrives, so the first count is awaited; once
        // one tab is filled the others can be read directly.
        Assert.True(Until(() => Cells("Camera/Achievement(Clone)/PView/P") == 2));
        Assert.Equal(2, Cells("Camera/Achievement(Clone)/MView/M"));
        Assert.Equal("Play a game (1/1)", Text(d + "Mission(Clone)/_titleLabel"));
        Assert.Equal("Reward", Text(d + "Mission(Clone)/_btnLabel"));
        Assert.Equal("Move", Text(d + "Mission(Clone)[1]/_btnLabel"));
        // The second mission's button changes to Complete only after its request is answered, so
        // the label is polled for the expected text.
        Run("click " + d + "Mission(Clone)[1]");
        Assert.True(Until(d + "Mission(Clone)[1]/_btnLabel", "Complete"));
    }

    [Fact]
    public void MonsterBookShowsOwnedCountsGraysTheRestAndOpensDetail()
    {
        Run("open Book");
        const string book = "Camera/Book(Clone)/";
        Assert.True(Until(() => Cells(book + "WView/W") == 1));
        Assert.Equal(6, Cells(book + "AllView/All"));
        Assert.Equal(2, Cells(book + "AView/A"));
        Assert.Equal("Gale Hawk/2", Text(book + "AllView/All/1/_nameLabel"));
        // Cell names are monster numbers: cell 3 is Stone Golem (number 3 in the BuildTests
        // tables) and shows gray because none is owned, while cell 1, with an owned count of 2,
        // stays white.
        Assert.Equal(Color.gray, Tint<UISprite>(book + "EView/E/3/_background"));
        Assert.Equal(Color.white, Tint<UISprite>(book + "AllView/All/1/_background"));
        // The detail dialog opens synchronously on the click, so its labels are read without
        // waiting.
        Run("click " + book + "EView/E/3");
        Assert.Equal("Stone Golem", Text("Camera/BookDetail(Clone)/nameLabel"));
        Assert.Equal("150", Text("Camera/BookDetail(Clone)/hpLabel"));
    }

    [Fact]
    public void DailyRewardMarksDaysOnlyForANewerEventNumber()
    {
        Run("open DailyEvent");
        const string days = "Camera/DailyEvent(Clone)/DaysView/Days/";
        // The grid's own path has no trailing slash, while cell paths are built by appending to
        // days.
        Assert.True(Until(() => Cells(days.TrimEnd('/')) == 7));
        Assert.Equal("Get", Text(days + "Day(Clone)[1]/_typeLabel"));
        Assert.Equal("Get Today", Text(days + "Day(Clone)[2]/_typeLabel"));
        Assert.Equal("H", Text(days + "Day(Clone)[3]/_typeLabel"));
        Assert.Equal(Color.green, Tint<UISprite>(days + "Day(Clone)[3]/_background"));
        Assert.True(Until(() => log.ToString().Contains("response : {\"rs\":1}")));
        // One frame lets the closed dialog go before a second one is opened at the same path.
        Run("click Camera/DailyEvent(Clone)/Screen");
        Frames(1);
        Run("open DailyEvent");
        Assert.True(Until(() => Cells(days.TrimEnd('/')) == 7));
        // On the second visit gift_no already equals event_no, so no newer event is left: day [2],
        // which read Get Today before, now reads G like the earlier day.
        Assert.Equal("G", Text(days + "Day(Clone)[0]/_typeLabel"));
        Assert.Equal("G", Text(days + "Day(Clone)[2]/_typeLabel"));
    }

    [Fact]
    public void FriendsSplitByTypeAcceptHidesTheRowAndInvitesReachAndroid()
    {
        Run("open Friend");
        const string friend = "Camera/Friend(Clone)/";
        Assert.True(Until(() => Cells(friend + "AView/A") == 2));
        Assert.Equal("bob", Text(friend + "FView/F/2/_nameLabel"));
        // Friend rows hide the Accept button and request rows hide Request, so each tab offers
        // only the action that fits its type.
        Assert.False(Shell.Find(friend + "FView/F/2/Accept").activeSelf);
        Assert.False(Shell.Find(friend + "AView/A/3/Request").activeSelf);
        // After accepting, the request tab is rebuilt with one row fewer (2 to 1), so the count is
        // polled.
        Run("click " + friend + "AView/A/3/Accept");
        Assert.True(Until(() => Cells(friend + "AView/A") == 1));
        // Each invite button ends in AndroidJavaObject.Call, which only logs "[Android]
        // class.method(args)". The object comes from GetStatic("currentActivity"), so the logged
        // class is that field name, and no arguments give "()".
        Run("click " + friend + "Kakao", "click " + friend + "Facebook");
        Assert.Contains("[Android] currentActivity.Call_KakaoSDK()", log.ToString());
        Assert.Contains("[Android] currentActivity.Call_FacebookSDK()", log.ToString());
        // The first Friend dialog was never closed, so this second one is addressed as
        // Friend(Clone)[1].
        Run("open Friend");
        Assert.True(Until(() => Cells("Camera/Friend(Clone)[1]/FView/F") == 2));
    }

    [Fact]
    public void ItemsShowTheirKindAndDigit()
    {
        Run("open Item");
        Assert.True(Until("Camera/Item(Clone)/ItemsView/Items/1/_discLabel", "ATT + 2"));
    }

    [Fact]
    public void ShopSellsCardsDiceAndItemsAndRefreshesOnlyTheCards()
    {
        Run("open Shop");
        const string shop = "Camera/Shop(Clone)/";
        Assert.True(Until(() => Cells(shop + "CardsView/Cards") == 3));
        // The label counts down the reply's refresh_time as hh:mm:ss; only the hour and minutes
        // are pinned, because seconds tick away while the test waits.
        Assert.True(Until(() => System.Text.RegularExpressions.Regex.IsMatch(Text(shop + "_timeLabel"), @"^00:59:\d\d$")));
        var card = Shell.Find(shop + "CardsView/Cards").transform.GetChild(0).name;
        Run("click " + shop + "CardsView/Cards/" + card);
        // A bought card's name label reads Selled and its collider is turned off, so it cannot be
        // bought twice.
        Assert.True(Until(shop + "CardsView/Cards/" + card + "/_nameLabel", "Selled"));
        Assert.False(Shell.Find(shop + "CardsView/Cards/" + card).GetComponent<Collider>().enabled);
        const string dice = shop + "DiceView/Dice/Dice(Clone)";
        Assert.Equal(Color.black, Tint<UILabel>(dice + "[0]/_priceLabel"));
        // Buys dice_no 3 straight from the API for user 1, behind the dialog's back. buy_dice
        // takes ElementAtOrDefault(dice_no - 1), so the third dice becomes owned while the dialog
        // still shows it for sale.
        using (var elsewhere = new HttpClient())
            elsewhere.Send(new HttpRequestMessage(HttpMethod.Post, web.Url + "shop/buy_dice.php") { Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["user_no"] = "1", ["dice_no"] = "3" }) }).Dispose();
        // Dice [0] is already owned and its collider is off. The click on [2] is refused with rs 0
        // because the server already marks it owned. The click on [1] is a normal purchase.
        Run("click " + dice + "[0]", "click " + dice + "[2]", "click " + dice + "[1]");
        Assert.False(Shell.Find(dice + "[0]").GetComponent<Collider>().enabled);
        // Waits until dice [1] turns black as bought and the refusal for [2] has been logged.
        Assert.True(Until(() => Tint<UILabel>(dice + "[1]/_priceLabel") == Color.black && log.ToString().Contains("response : {\"rs\":0}")));
        Frames(1);
        // The refused dice keeps its white price, and the loading spinner from the requests is
        // gone.
        Assert.Equal(Color.white, Tint<UILabel>(dice + "[2]/_priceLabel"));
        Assert.Null(Shell.Find("Camera/Loading(Clone)"));
        Run("click " + shop + "ItemsView/Items/2");
        // Three successful purchases have now been logged: the card, dice [1] and this item.
        Assert.True(Until(() => Count("response : {\"rs\":1}") == 3));
        Run("click " + shop + "Refresh");
        // Refresh restocks only the cards: the bought card's cell disappears and three new cards
        // take its place, while the item and dice grids keep their counts.
        Assert.True(Until(() => Shell.Find(shop + "CardsView/Cards/" + card) == null && Cells(shop + "CardsView/Cards") == 3));
        Assert.Equal(2, Cells(shop + "ItemsView/Items"));
        Assert.Equal(3, Cells(shop + "DiceView/Dice"));

        const string list = "response : {\"itemList\"";
        int lists = Count(list);
        // 3610 one-second steps go just past the under-an-hour countdown, so the dialog must fetch
        // the list again by itself, exactly once.
        for (int i = 0; i < 3610; i++) Host.Step(1f);
        Assert.True(Until(() => Count(list) == lists + 1));
        for (int i = 0; i < 5; i++) Host.Step(1f);
        Frames(10);
        // Five more seconds and ten frames bring no second fetch, so the countdown restarts from
        // the new reply instead of firing again.
        Assert.Equal(lists + 1, Count(list));
        Run("open Item");
        // buy_item gives the new item digit 1 and the next tag, so it shows as DEF + 1 in the Item
        // dialog.
        Assert.True(Until("Camera/Item(Clone)/ItemsView/Items/2/_discLabel", "DEF + 1"));

        web.Stop();
        card = Shell.Find(shop + "CardsView/Cards").transform.GetChild(0).name;
        // With the web API stopped, each click on a dice or card logs its dialog's error once. The
        // five extra frames check that a failed purchase is not retried.
        foreach (var (cell, error) in new[] { (dice + "[2]", "[Error : DiceCellManager.buy_dice.php]"), (shop + "CardsView/Cards/" + card, "[Error : MonsterCardCellManager.buy_card.php]") })
        {
            Run("click " + cell);
            Assert.True(Until(() => Count(error) == 1));
            Run("click " + cell);
            Assert.True(Until(() => Count(error) == 2));
            Frames(5);
            Assert.Equal(2, Count(error));
        }
    }

    [Fact]
    public void DialogsTitleScaleAndCloseResetsTheDialogState()
    {
        Run("open Profile");
        const string profile = "Camera/Profile(Clone)";
        Assert.Equal("Profile", Text(profile + "/titleLabel"));
        Assert.True(GameManager.Instance.dialogOpened);
        Assert.Equal(GameManager.HeroDialogType.Profile, GameManager.Instance.heroDialogType);
        Frames(4);
        // The dialog first overshoots its scale and then settles at exactly one, so both the
        // growth and the end value are checked at fixed frame counts.
        Assert.True(Shell.Find(profile).transform.localScale.x > 1f);
        Frames(10);
        Assert.Equal(Vector3.one, Shell.Find(profile).transform.localScale);
        // Closing must reset both the open flag and the dialog type back to Hero, or the next
        // dialog would see stale state.
        Run("click " + profile + "/Close");
        Frames(1);
        Assert.Null(Shell.Find(profile));
        Assert.False(GameManager.Instance.dialogOpened);
        Assert.Equal(GameManager.HeroDialogType.Hero, GameManager.Instance.heroDialogType);

        // Escape closes the open dialog and clears the open flag, just as the Close button does.
        Run("open CreateRoom", "key Escape");
        Assert.Null(Shell.Find("Camera/CreateRoom(Clone)"));
        Assert.False(GameManager.Instance.dialogOpened);

        Run("open CreateRoom", "type Camera/CreateRoom(Clone)/_titleInput Mine", "click Camera/CreateRoom(Clone)/Create");
        // Creating the room goes through the game server, and Application.LoadLevel only records
        // the lobby's name for the end of the frame, so the lobby's button text is polled.
        Assert.True(Until(() => Shell.Find("Lobby/Start/Text")?.GetComponent<UnityEngine.UI.Text>().text == "Start"));
        Assert.Equal("Quit", Shell.Find("Lobby/Quit/Text").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void PopupShowsItsButtonsWrapsALongMessageAndCallsSubscribers()
    {
        // Type 1 shows the Confirm button and type 2 the OK button.
        Run("open Popup", "send Camera/Popup(Clone) Init 1 Title short");
        const string popup = "Camera/Popup(Clone)/";
        Assert.True(Shell.Find(popup + "Confirm").activeSelf);
        Assert.False(Shell.Find(popup + "OK").activeSelf);
        Assert.Equal("short", Text(popup + "msgLabel"));
        Run("send Camera/Popup(Clone) Init 2 Title " + new string('x', 30));
        Assert.False(Shell.Find(popup + "Confirm").activeSelf);
        // Thirty characters wrap after 26 at the default spacing, and the message box and
        // background grow to 80 and 180 to fit the second line.
        Assert.Equal(new string('x', 26) + "\n" + new string('x', 4), Text(popup + "msgLabel"));
        Assert.Equal(80, Shell.Find(popup + "msgBox").GetComponent<UISprite>().height);
        Assert.Equal(180, Shell.Find(popup + "background").GetComponent<UISprite>().height);
        Shell.Find(popup + "msgLabel").GetComponent<UILabel>().floatSpacingX = 1f;
        Run("send Camera/Popup(Clone) Init 2 Title " + new string('x', 30));
        Assert.Equal(new string('x', 30) + "\n", Text(popup + "msgLabel"));
        Run("click " + popup + "OK", "click " + popup + "Cancel", "click " + popup + "Close");
        // Subscribers log in click order; carriage returns are stripped so the check holds
        // whatever line ending Console.WriteLine uses.
        Assert.Contains("popup : OK\npopup : Cancel", log.ToString().Replace("\r", ""));
        Frames(1);
        Assert.Null(Shell.Find("Camera/Popup(Clone)"));
    }

    [Fact]
    public void AndroidPluginLoadingSpinnerAndScoreEffect()
    {
        Run("send AndroidPluginManager ConnectWebBrowser", "send AndroidPluginManager FinishApplication",
            "send AndroidPluginManager Register_gcmId", "send AndroidPluginManager ReceiveRegistrationId reg-1");
        Assert.Contains("ConnectWebBrowser()", log.ToString());
        Assert.Contains("FinishApplication()", log.ToString());
        Assert.Contains("Call_RegisterId()", log.ToString());
        // ReceiveRegistrationId stores its argument on GameManager, while the other calls only
        // reach the logged Android bridge.
        Assert.Equal("reg-1", GameManager.Instance.registrationId);

        var loading = (GameObject)Object.Instantiate(Resources.Load("Prefabs/UI/Loading"));
        Frames(3);
        // The spinner is instantiated straight from Resources, with no dialog, and must have
        // turned after a few frames.
        Assert.NotEqual(Quaternion.identity, loading.GetComponent<LoadingManager>().sprite.transform.localRotation);

        Run("open ScoreEffect");
        var score = Shell.Find("Camera/ScoreEffect(Clone)");
        Frames(40);
        // Forty frames in, the score has risen and begun to fade; it then removes itself, which is
        // awaited.
        Assert.True(score.transform.position.y > 0f);
        Assert.True(score.GetComponent<UILabel>().color.a < 1f);
        Assert.True(Until(() => Shell.Find("Camera/ScoreEffect(Clone)") == null));
    }

    /// <summary>
    /// Splitting on the text gives one more piece than there are non-overlapping matches: for "a X
    /// b X" split on "X" that is 3 pieces, so 2.
    /// </summary>
    int Count(string text) => log.ToString().Split(text).Length - 1;

    [Fact]
    public void AWebErrorReachesOnlyItsDialogAndLeavesItsCellsUnbuilt()
    {
        web.Stop();
        string[] errors = { "[Error : FriendDialogManager.get_friend_list.php]", "[Error : ItemDialogManager.get_user_item.php]", "[Error : ShopDialogManager.get_shop_list.php]" };
        // The Friend dialog is opened twice, and the Shop is opened and then refreshed, so those
        // errors are expected twice and the Item error once.
        foreach (var (command, error) in new[] { ("open Friend", errors[0]), ("open Item", errors[1]), ("open Shop", errors[2]), ("click Camera/Shop(Clone)/Refresh", errors[2]), ("open Friend", errors[0]) })
        {
            int before = Count(error);
            Run(command);
            Assert.True(Until(() => Count(error) > before));
        }
        Frames(5);
        Assert.Equal(new[] { 2, 1, 2 }, errors.Select(Count));
        // The failed Item request leaves its grid without cells, and the final counts show that
        // each error reached only its own dialog.
        Assert.Equal(0, Cells("Camera/Item(Clone)/ItemsView/Items"));
    }
}
