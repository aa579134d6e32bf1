/*
 * Keeps one Socket.IO connection for the game and relays server events into Unity scene managers.
 * Outgoing messages go through Emit. Incoming messages arrive in SocketMessage, are queued as
 * actions on a shared static queue, and are drained by Update, where each action starts
 * DispatchEvent. DispatchEvent then routes the event name to the matching scene or dialog manager.
 * Connect must run before Emit. Close, which runs on a socket error and on OnDisable, drops the
 * client so that a later Connect can start again.
 */
using UnityEngine;
using System.Collections.Generic;
using SocketIOClient;
using System;
using System.Collections;


public class NetworkManager : Singleton<NetworkManager>
{
    /// <summary>
    /// Holds work handed from the socket's event handlers to the Unity main thread. Both producer
    /// and consumer lock on the queue object itself. Because it is static, it is shared by every
    /// NetworkManager instance.
    /// </summary>
    public static readonly Queue<Action> _executeOnMainThread = new Queue<Action>();


    /// <summary>
    /// Stays null until Connect runs, and becomes null again after Close. Any code that reads it
    /// must allow for null.
    /// </summary>
    public SocketIOClient.Client _socket { get; private set; }

    /// <summary>
    /// Unity serializes public fields, so a value set in the Inspector replaces this initializer.
    /// </summary>
    public string serverUrl = "http://203.0.113.10:3307/";

    // Update is called once per frame
    void Update()
    {
        // dispatch stuff on main thread
        lock (_executeOnMainThread)
        {
            // The lock is held for the whole drain, so an Enqueue from the socket side waits until
            // every queued action has run. Actions queued during the drain are picked up in the
            // same loop.
            while (_executeOnMainThread.Count > 0)
            {
                // Takes the next action from the queue and calls it at once. If an action throws,
                // the exception leaves Update and the remaining actions wait for the next frame.
                _executeOnMainThread.Dequeue()();
            }
        }
    }

    /// <summary>
    /// Builds a new client for serverUrl and attaches the message and error handlers before opening
    /// the connection. Calling it again replaces _socket with a fresh client.
    /// </summary>
    public void Connect()
    {
        _socket = new SocketIOClient.Client(serverUrl);
        _socket.Message += SocketMessage;
        _socket.Error += SocketError;

        _socket.Connect();
    }

    /// <summary>
    /// Logs the event and passes it to the client. It relies on Connect having run and Close not
    /// having run since, because with a null _socket the call throws NullReferenceException.
    /// </summary>
    public void Emit(string evt, string payload)
    {
        Debug.Log("request event : " + evt + ", request msg : " + payload);
        _socket.Emit(evt, payload);
    }

    /// <summary>
    /// Unity calls such as StartCoroutine and FindObjectOfType must run on the main thread, so this
    /// handler only queues a closure. The closure captures e and reads its Event and MessageText
    /// later, when Update runs it.
    /// </summary>
    private void SocketMessage(object sender, SocketIOClient.MessageEventArgs e)
    {
        Debug.Log("event : " + e.Message.Event + ", message : " + e.Message.MessageText);

        lock (_executeOnMainThread)
        {
            _executeOnMainThread.Enqueue(() =>
            {
                StartCoroutine(DispatchEvent(e.Message.Event, e.Message.MessageText));
            });
        }
    }
    /// <summary>
    /// Any socket error logs the message and tears the connection down. After an error, Connect has
    /// to be called again before Emit can be used.
    /// </summary>
    private void SocketError(object sender, SocketIOClient.ErrorEventArgs e)
    {
        Debug.Log("Socket Error : " + e.Message.ToString());
        Close();
    }

    #region 상대방 메시지
    /// <summary>
    /// Maps an event name to the manager method that handles its payload. Most cases look up the
    /// manager with FindObjectOfType, so an event that arrives while no such object is loaded is
    /// dropped without notice.
    /// </summary>
    private IEnumerator DispatchEvent(string evt, string message)
    {
        // Yielding a plain object makes Unity resume the coroutine on the next frame, so the
        // routing below runs one frame after Update dequeued the action.
        yield return message;

        switch (evt)
        {
            case "connect":
                Singleton<IntroSceneManager>.Instance.Response();
                break;
            case "register":
                Singleton<IntroSceneManager>.Instance.Enter(message);
                break;
            case "close":
                ChatDialogManager chatManager = FindObjectOfType<ChatDialogManager>();
                if (chatManager != null)
                {
                }
                break;
            case "list":
                // FindObjectOfType searches the loaded scenes on every event. A null result means
                // the dialog or scene is not open, and the payload is ignored.
                RoomDialogManager roomManager = FindObjectOfType<RoomDialogManager>();
                if (roomManager != null)
                {
                    roomManager.Response(message);
                }
                break;
            case "enter":
                LobbySceneManager enter_lobbyManager = FindObjectOfType<LobbySceneManager>();
                if (enter_lobbyManager != null)
                {
                    enter_lobbyManager.EnterRoom(message);
                }
                break;
            case "join":
                LobbySceneManager join_lobbyManager = FindObjectOfType<LobbySceneManager>();
                if (join_lobbyManager != null)
                {
                    join_lobbyManager.JoinPlayer(message);
                }
                break;
            case "leave":
                LobbySceneManager leave_lobbyManager = FindObjectOfType<LobbySceneManager>();
                if (leave_lobbyManager != null)
                {
                    leave_lobbyManager.LeavePlayer(message);
                }
                break;
            case "room_create":
                RoomDialogManager create_roomManager = FindObjectOfType<RoomDialogManager>();
                if (create_roomManager != null)
                {
                    create_roomManager.CreateNewRoom(message);
                }
                break;
            case "room_update":
                RoomDialogManager update_roomManager = FindObjectOfType<RoomDialogManager>();
                if (update_roomManager != null)
                {
                    update_roomManager.UpdateRoomState(message);
                }
                break;
            case "room_remove":
                RoomDialogManager remove_roomManager = FindObjectOfType<RoomDialogManager>();
                if (remove_roomManager != null)
                {
                    remove_roomManager.RemoveRoom(message);
                }
                break;
            case "room_empty":
                LobbySceneManager empty_lobbyManager = FindObjectOfType<LobbySceneManager>();
                if (empty_lobbyManager != null)
                {
                    empty_lobbyManager.RemoveRoom();
                }
                break;
            // The chat and whisper cases go through Singleton Instance and have no null check,
            // unlike the FindObjectOfType cases.
            case "chat":
                Singleton<ChatDialogManager>.Instance.GetMessage(message);
                break;
            case "whisper":
                Singleton<ChatDialogManager>.Instance.GetWhisperMessage(message);
                break;
            case "start":
                LobbySceneManager start_lobbyManager = FindObjectOfType<LobbySceneManager>();
                if (start_lobbyManager != null)
                {
                    start_lobbyManager.StartGame();
                }
                break;
            case "choice_card":
                GameSceneManager choice_cardManager = FindObjectOfType<GameSceneManager>();
                if (choice_cardManager != null)
                {
                    choice_cardManager.SelectCard(message);
                }
                break;
            case "create_rand_array":
                GameSceneManager create_rand_arrayManager = FindObjectOfType<GameSceneManager>();
                if (create_rand_arrayManager != null)
                {
                    create_rand_arrayManager.CreateRandList(message);
                }
                break;
            case "change_turn":
                GameSceneManager change_turnManager = FindObjectOfType<GameSceneManager>();
                if (change_turnManager != null)
                {
                    change_turnManager.ChangeTurn(message);
                }
                break;
            case "get_new_card":
                GameSceneManager get_new_cardManager = FindObjectOfType<GameSceneManager>();
                if (get_new_cardManager != null)
                {
                    get_new_cardManager.GetCard(message);
                }
                break;
            case "dice_value":
                GameSceneManager dice_valueManager = FindObjectOfType<GameSceneManager>();
                if (dice_valueManager != null)
                {
                    dice_valueManager.OutputValue(message);
                }
                break;
            // This case calls the same OutputValue method as dice_value, so that method receives
            // both kinds of payload.
            case "nowindex_value":
                GameSceneManager nowindex_valueManager = FindObjectOfType<GameSceneManager>();
                if (nowindex_valueManager != null)
                {
                    nowindex_valueManager.OutputValue(message);
                }
                break;
            case "field_state":
                GameSceneManager gameFieldManager = FindObjectOfType<GameSceneManager>();
                if (gameFieldManager != null)
                {
                    gameFieldManager.FieldStateInfo(message);
                }
                break;
            case "disposition_monster":
                GameSceneManager dispositionManager = FindObjectOfType<GameSceneManager>();
                if (dispositionManager != null)
                {
                    dispositionManager.DispositionMonster(message);
                }
                break;
            case "Fight":
                GameSceneManager fight_gameSceneManager = FindObjectOfType<GameSceneManager>();
                if (fight_gameSceneManager != null)
                {
                    fight_gameSceneManager.FightSceneMove(message);
                }
                break;
            case "Tax":
                GameSceneManager taxSceneManager = FindObjectOfType<GameSceneManager>();
                if (taxSceneManager != null)
                {
                    taxSceneManager.TaxPayment(message);
                }
                break;
            case "fight_type":
                FightSceneManager fightManager = FindObjectOfType<FightSceneManager>();
                if (fightManager != null)
                {
                    fightManager.GetFightType(message);
                }
                break;
            // Deck data goes to the GameManager singleton no matter which scene is loaded.
            case "deck_list":
                Singleton<GameManager>.Instance.SetDeckList(message);
                break;
            case "change_deck":
                ProfileDialogManager profileManager = FindObjectOfType<ProfileDialogManager>();
                if (profileManager != null)
                {
                    profileManager.SyncDeckList(message);
                }
                break;
            case "previous_data":
                LoadingSceneManager loadingManager = FindObjectOfType<LoadingSceneManager>();
                if (loadingManager != null)
                {
                    loadingManager.CheckPlayingData(message);
                }
                break;
            case "upgrade_field":
                GameSceneManager fieldUpgradeScene = FindObjectOfType<GameSceneManager>();
                if (fieldUpgradeScene != null)
                {
                    fieldUpgradeScene.FieldUpgrading(message);
                }
                break;
            case "sync_time":
                GameSceneManager syncTimeManager = FindObjectOfType<GameSceneManager>();
                if (syncTimeManager != null)
                {
                    syncTimeManager.SyncTime(message);
                }
                break;
            // Names are matched exactly and with case. For example, "Fight" reaches
            // FightSceneManager's caller, but "fight" falls through to this case and is ignored.
            default:
                break;
        }
    }
    #endregion

    #region 닫기
    /// <summary>
    /// The null check makes repeated calls harmless. Once _socket is cleared, a second Close from
    /// OnDisable or from another error does nothing.
    /// </summary>
    public void Close()
    {
        if(_socket!=null)
        {
            _socket.Dispose();
            _socket.Close();
            // Clearing the reference lets Connect build a new client. It also makes Emit throw,
            // rather than use a closed socket.
            _socket = null;
        }
    }
    /// <summary>
    /// Closes the connection whenever this component is disabled or destroyed, so the client does
    /// not outlive the object that handles its events.
    /// </summary>
    private void OnDisable()
    {
        Close();
    }
    #endregion

}
