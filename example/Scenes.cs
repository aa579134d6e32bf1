// Builds the scenes and prefabs as the Unity editor would hold them, wiring each script's fields.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Every builder here makes plain GameObjects whose names are the segments Shell.Find paths
    /// use; for example, the lobby's send button is reached as Camera/Chat/Send.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// These are the names Shell.Open accepts; each needs a case in Build, or Prefab answers
        /// null and the open command only lists these names.
        /// </summary>
        public static readonly string[] Dialogs = { "Achievement", "Book", "DailyEvent", "Friend", "Item", "Shop", "Room", "CreateRoom", "Profile", "Popup", "ScoreEffect" };

        /// <summary>
        /// A null parent leaves the new object at the root, since parent?.transform is then null;
        /// scene roots, prefabs and cell templates all start there.
        /// </summary>
        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = parent?.transform;
            return go;
        }

        static T Add<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

        static T Make<T>(string name, GameObject parent = null) where T : MonoBehaviour => Add<T>(parent, name);

        /// <summary>
        /// The Collider sits beside the UIButton because Shell.Click ignores objects without an
        /// enabled collider. The EventDelegate names the target method as a string, so a renamed
        /// handler must be renamed here too.
        /// </summary>
        static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method)
        {
            var go = Child(parent, name);
            go.AddComponent<Collider>();
            go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
            return go;
        }

        /// <summary>A grid inside a scroll view (a clipped panel), as NGUI lists are laid out.</summary>
        static GameObject Grid(GameObject parent, string name)
        {
            var view = Child(parent, name + "View");
            view.AddComponent<UIPanel>();
            view.AddComponent<UIScrollView>();
            return Add<UIGrid>(view, name).gameObject;
        }

        /// <summary>Fills a script's empty public fields of widget, input or GameObject type with a child named after the field.</summary>
        static T Wire<T>(T script, params string[] skip) where T : MonoBehaviour
        {
            // Only fields still null are filled, so anything a setup callback assigned beforehand
            // survives, and fields of other types stay null. A UILabel field named title gets a
            // child called title carrying a new UILabel.
            foreach (var f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(script) != null || skip.Contains(f.Name)) continue;
                if (f.FieldType == typeof(GameObject)) f.SetValue(script, Child(script.gameObject, f.Name));
                else if (typeof(UIWidget).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(UIInput))
                    f.SetValue(script, Child(script.gameObject, f.Name).AddComponent(f.FieldType));
            }
            return script;
        }

        static GameObject Cell<T>(string name, Action<T> setup = null) where T : MonoBehaviour
        {
            // The cell template is made parentless. Setup runs before Wire so the objects it
            // assigns are not replaced, and the Collider on the cell's own object lets Click reach
            // it.
            var cell = Make<T>(name);
            setup?.Invoke(cell);
            Wire(cell).gameObject.AddComponent<Collider>();
            return cell.gameObject;
        }

        /// <summary>A dialog: its script, the scale animation with its title, and a close button.</summary>
        static GameObject Dialog<T>(string name, Action<T> setup = null) where T : MonoBehaviour
        {
            // Setup runs before Wire so its grids and cells count as filled. The UIScaleAnimation
            // is then given the dialog as its prefab and its own fields, and the Close button
            // calls the animation's OnClickCloseButton rather than the dialog script.
            var script = Make<T>(name);
            setup?.Invoke(script);
            Wire(script);
            var scale = script.gameObject.AddComponent<UIScaleAnimation>();
            scale.prefab = script.gameObject;
            Wire(scale);
            Button(script.gameObject, "Close", scale, "OnClickCloseButton");
            return script.gameObject;
        }

        /// <summary>A prefab, outside the scene until it is instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            // The flag is saved and restored rather than cleared, so a Prefab call made while
            // Host.building is already true leaves it true afterwards.
            bool was = Host.building;
            Host.building = true;
            try { return Build(name); }
            finally { Host.building = was; }
        }

        /// <summary>
        /// Each case builds a fresh object tree on every call, and unknown names fall to default
        /// and answer null.
        /// </summary>
        static GameObject Build(string name)
        {
            switch (name)
            {
                case "Loading":
                    var loading = Make<LoadingManager>("Loading");
                    loading.sprite = Add<UISprite>(loading.gameObject, "sprite");
                    return loading.gameObject;
                case "BookDetail":
                    return Dialog<BookDetail>(name);
                case "Achievement":
                    return Dialog<AchievementManager>(name, d =>
                    {
                        // The three grids D, M and P share one Mission cell template. The template
                        // also gets its own UIButton, so a click calls the cell's OnClickCell.
                        d._grid = new[] { Grid(d.gameObject, "D"), Grid(d.gameObject, "M"), Grid(d.gameObject, "P") };
                        d._cell = Cell<AchievementCellManager>("Mission", c => c.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(c, "OnClickCell")));
                    });
                case "Book":
                    return Dialog<BookDialogManager>(name, d =>
                    {
                        // Five grids are stored in _grid in this order: All, A, F, E and W. All of
                        // them are fed from the one Monster cell template.
                        d._grid = new[] { "All", "A", "F", "E", "W" }.Select(g => Grid(d.gameObject, g)).ToArray();
                        d._cell = Cell<BookCellManager>("Monster");
                    });
                case "DailyEvent":
                    return Dialog<DailyEventManager>(name, d =>
                    {
                        d._grid = Grid(d.gameObject, "Days");
                        d._cell = Cell<DailyEventCellManager>("Day");
                        // The Screen button is a direct child of the dialog and calls
                        // OnClickScreen on the manager.
                        Button(d.gameObject, "Screen", d, "OnClickScreen");
                    });
                case "Friend":
                    return Dialog<FriendDialogManager>(name, d =>
                    {
                        d._grid = new[] { Grid(d.gameObject, "F"), Grid(d.gameObject, "A") };
                        // The three buttons are built in setup, so Wire later finds _requestBtn,
                        // _acceptBtn and _rejectBtn set and leaves them alone.
                        d._cell = Cell<FriendCellManager>("Friend", c =>
                        {
                            c._requestBtn = Button(c.gameObject, "Request", c, "OnClickRequest");
                            c._acceptBtn = Button(c.gameObject, "Accept", c, "OnClickAccept");
                            c._rejectBtn = Button(c.gameObject, "Reject", c, "OnClickReject");
                        });
                        Button(d.gameObject, "Invite", d, "OnClickInviteButton");
                        Button(d.gameObject, "Facebook", d, "OnClickFacebookButton");
                        Button(d.gameObject, "Kakao", d, "OnClickKakaoButton");
                    });
                case "Item":
                    return Dialog<ItemDialogManager>(name, d =>
                    {
                        d._grid = Grid(d.gameObject, "Items");
                        d._cell = Cell<ItemCellManager>("Item");
                    });
                case "Shop":
                    return Dialog<ShopDialogManager>(name, d =>
                    {
                        // There are three grid and cell pairs, one per kind of shop entry, each
                        // kept in its own pair of fields.
                        d._monsterGrid = Grid(d.gameObject, "Cards");
                        d._monsterCell = Cell<ShopMonsterCardCellManager>("Card");
                        d._itemGrid = Grid(d.gameObject, "Items");
                        d._itemCell = Cell<ShopItemCardCell>("Item");
                        d._diceGrid = Grid(d.gameObject, "Dice");
                        d._diceCell = Cell<ShopDiceCellManager>("Dice");
                        Button(d.gameObject, "Refresh", d, "OnClickRefresh");
                    });
                case "Room":
                    return Dialog<RoomDialogManager>(name, d =>
                    {
                        d._grid = Grid(d.gameObject, "Rooms");
                        // The room cell carries a child sprite named background.
                        d._cell = Cell<RoomCellManager>("Room", c => Add<UISprite>(c.gameObject, "background"));
                        // This calls Build, not Prefab, so the CreateRoom dialog is made under
                        // whatever Host.building value the outer call has. It is a root-level
                        // object held in a field, not a child of the Room dialog.
                        d._create_room_cell = Build("CreateRoom");
                        d._entButton = Button(d.gameObject, "Enter", d, "OnClickEnterButton");
                        Button(d.gameObject, "Create", d, "OnClickCreateButton");
                    });
                case "CreateRoom":
                    return Dialog<RoomManager>(name, d =>
                    {
                        // Makes nine toggles: mem1 to mem3, turn1 to turn3 and reward1 to reward3.
                        // Each has a Collider for Click and an onChange entry that calls
                        // OnChangeValue on the RoomManager.
                        foreach (var kind in new[] { "mem", "turn", "reward" })
                            for (int i = 1; i <= 3; i++)
                            {
                                var toggle = Child(d.gameObject, kind + i);
                                toggle.AddComponent<Collider>();
                                toggle.AddComponent<UIToggle>().onChange.Add(new EventDelegate(d, "OnChangeValue"));
                            }
                        Button(d.gameObject, "Create", d, "OnClickCreateButton");
                    });
                case "Profile":
                    return Dialog<ProfileDialogManager>(name);
                case "Popup":
                    // Popup is not built through Dialog, so it has no UIScaleAnimation, and its
                    // Close button calls the manager's own close method.
                    var popup = Make<PopupManager>(name);
                    popup.okBtn = Button(popup.gameObject, "OK", popup, "OnClickOkButton");
                    popup.cancelBtn = Button(popup.gameObject, "Cancel", popup, "OnClickCancelButton");
                    popup.confirmBtn = Button(popup.gameObject, "Confirm", popup, "OnClickConfirmButton");
                    Button(popup.gameObject, "Close", popup, "close");
                    // Wire runs after the three buttons are assigned, so it keeps them. The width
                    // is set on whatever Wire leaves in msgBox, which is a new child when the
                    // field starts empty.
                    Wire(popup).msgBox.width = 300;
                    return popup.gameObject;
                case "ScoreEffect":
                    var score = Make<ScoreEffect>(name);
                    // The +100 label sits on the effect's own object rather than on a child.
                    score.gameObject.AddComponent<UILabel>().text = "+100";
                    return score.gameObject;
                default:
                    return null;
            }
        }

        /// <summary>Builds the named scene; Application.LoadLevel hands it here.</summary>
        public static void Load(string scene)
        {
            Debug.Log("scene : " + scene);
            // Prefabs and scene objects are all built with Host.building true, and it goes false
            // only just before the roots are spawned.
            Host.building = true;
            // Loading and BookDetail are built once and kept in Host.resources as
            // Prefabs/UI/Loading and Prefabs/UI/BookDetail. Later scene loads find the keys and
            // reuse the first build.
            foreach (var name in new[] { "Loading", "BookDetail" })
                if (!Host.resources.ContainsKey("Prefabs/UI/" + name)) Host.resources["Prefabs/UI/" + name] = Build(name);
            // Every scene gets a root Camera. The roots list holds only top-level objects;
            // children such as the chat under the camera come along with their root.
            var camera = Add<Camera>(null, "Camera").gameObject;
            var roots = new System.Collections.Generic.List<GameObject> { camera };
            if (scene == "MainScene" || scene == "LobbyScene" || scene == "GameScene")
            {
                // The chat is parented to the camera, giving it the path Camera/Chat, in the main,
                // lobby and game scenes.
                var chat = Wire(Make<ChatDialogManager>("Chat", camera));
                Button(chat.gameObject, "Send", chat, "EmitMessage");
                Button(chat.gameObject, "All", chat, "OnClickAll");
                Button(chat.gameObject, "Whisper", chat, "OnClickSpecial");
            }
            // MainScene has no case, so it ends with just the camera and chat; any other unlisted
            // name gets the camera alone.
            switch (scene)
            {
                case "IntroScene":
                    roots.Add(Make<IntroSceneManager>("IntroSceneManager").gameObject);
                    break;
                case "LoadingScene":
                    roots.Add(Make<LoadingSceneManager>("LoadingSceneManager").gameObject);
                    break;
                case "LobbyScene":
                    var lobby = Make<LobbySceneManager>("Lobby");
                    // The grid and cell are set before Wire(lobby) at the end, so they survive it.
                    // The Start and Quit buttons each carry a Text child with a LocalizedText key.
                    lobby._grid = Grid(lobby.gameObject, "Players");
                    lobby._cell = Cell<LobbyPlayerCellManager>("Player", c =>
                    {
                        // The master icon is a labelled child named _masterIcon, assigned before
                        // Wire so it is kept.
                        var icon = Add<UILabel>(c.gameObject, "_masterIcon");
                        icon.text = "master";
                        c._masterIcon = icon.gameObject;
                    });
                    Add<SmartLocalization.Editor.LocalizedText>(Button(lobby.gameObject, "Start", lobby, "OnClickStartButton"), "Text").localizedKey = "str_start";
                    Add<SmartLocalization.Editor.LocalizedText>(Button(lobby.gameObject, "Quit", lobby, "OnClickQuitButton"), "Text").localizedKey = "str_quit";
                    roots.Add(Wire(lobby).gameObject);
                    break;
                case "GameScene":
                    var board = Make<GameSceneManager>("Board");
                    board._cardGrid = Grid(board.gameObject, "Cards");
                    board._cardCell = Cell<CardCellManager>("Card", c => Add<UILabel>(c.gameObject, "name"));
                    // FightScene gives the fight scene no parent, so it is both stored in the
                    // board's field and added to roots as its own root.
                    board._fightScene = FightScene();
                    roots.Add(Wire(board).gameObject);
                    roots.Add(board._fightScene);
                    roots.Add(Make<AnimationManager>("AnimationManager").gameObject);
                    break;
            }
            Host.building = false;
            roots.ForEach(Host.Spawn);
            // AndroidPluginManager.Instance is read after spawning and the value is discarded, so
            // only the getter's own effect matters.
            if (scene == "MainScene") _ = AndroidPluginManager.Instance;
        }

        /// <summary>The fight scene: two fighters facing each other, backgrounds, result UIs and the rock, scissors, paper buttons.</summary>
        static GameObject FightScene()
        {
            var fight = Make<FightSceneManager>("FightScene");
            // Attacker sits at z -5 and Defender at z 5, both children of FightScene, and each
            // points at the other through target.
            var attacker = Fighter(fight, "Attacker", -5f);
            var defender = Fighter(fight, "Defender", 5f);
            attacker.target = defender.gameObject;
            defender.target = attacker.gameObject;
            fight.attacker = attacker.gameObject;
            fight.defender = defender.gameObject;
            fight.Fire = Child(fight.gameObject, "Fire");
            fight.Water = Child(fight.gameObject, "Water");
            fight.Earth = Child(fight.gameObject, "Earth");
            fight.Wind = Child(fight.gameObject, "Wind");
            fight.WinUI = Add<UILabel>(fight.gameObject, "WinUI").gameObject;
            fight.LoseUI = Add<UILabel>(fight.gameObject, "LoseUI").gameObject;
            fight.DrawUI = Add<UILabel>(fight.gameObject, "DrawUI").gameObject;
            // The four element objects and three result labels start inactive. Their texts are set
            // afterwards, which works because GetComponent finds components on inactive objects.
            foreach (var ui in new[] { fight.Fire, fight.Water, fight.Earth, fight.Wind, fight.WinUI, fight.LoseUI, fight.DrawUI }) ui.SetActive(false);
            fight.WinUI.GetComponent<UILabel>().text = "Win";
            fight.LoseUI.GetComponent<UILabel>().text = "Lose";
            fight.DrawUI.GetComponent<UILabel>().text = "Draw";
            // The rock, scissors and paper buttons are appended to fight.buttons as well as wired
            // to their OnClick handlers.
            fight.buttons.Add(Button(fight.gameObject, "Rock", fight, "OnClickRock"));
            fight.buttons.Add(Button(fight.gameObject, "Scissors", fight, "OnClickScissors"));
            fight.buttons.Add(Button(fight.gameObject, "Paper", fight, "OnClickPaper"));
            // The skipped fields stay null instead of getting empty placeholder children. Wire
            // runs last, so every field set above is kept.
            Wire(fight, "attacker_model", "attack", "defender_model", "defend", "GSM");
            // The whole fight scene starts inactive, so Click reports nothing active under
            // FightScene until something activates it.
            fight.gameObject.SetActive(false);
            return fight.gameObject;
        }

        /// <summary>A fighter and its body: the Animator, the PlayerManager that animation events and the trigger reach, a Monster collider.</summary>
        static StateManager Fighter(FightSceneManager fight, string name, float z)
        {
            // Each fighter is FightScene/NAME with a child sprite named alpha and a Model child.
            // The Model holds the Animator, PlayerManager and Collider and is tagged Monster, so
            // paths to a body look like FightScene/Attacker/Model.
            var state = Add<StateManager>(fight.gameObject, name);
            state.transform.localPosition = new Vector3(0f, 0f, z);
            state.FightScene = fight.gameObject;
            state.TestAlpha = Add<UISprite>(state.gameObject, "alpha").gameObject;
            var body = Child(state.gameObject, "Model");
            body.AddComponent<Animator>();
            body.AddComponent<PlayerManager>();
            body.AddComponent<Collider>();
            body.tag = "Monster";
            return state;
        }
    }
}
