// The scene Unity would load: the objects the scripts find by name, the prefabs their public fields hold, and the
// callbacks a prefab would wire in the editor. Built from the tables below, inactive, then activated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene
{
    // "path | components". A path's first name is a scene root (SceneRoots) or else a prefab; "{a,b}" expands to
    // each item; a trailing '!' makes the object start inactive. Components: "T" is added, "T-" starts disabled,
    // "T>Method" (a tween) sends Method when it finishes to the nearest object up the tree whose script has it,
    // "@s" sets its duration. Other children are made by the engine when code first uses them.
    static readonly string[] SceneRoots = { "GlobalGameObject", "Camera", "CarouselContainer" };
    static readonly string[] Modes = { "Classic", "Joker", "Hukam", "Muflis", "VIP", "Private", "Fast", "Leaderboard", "Achievements", "Store" };
    static readonly string[] Objects =
    {
        "GlobalGameObject | GameManager SharingManager PushNotificationCtrl GoogleAnalyticsV4",
        "Camera | Camera SocketClient",
        "Camera/Anchor/TeenPattiPanel/ErrorMsgPopup! | ErrorMsgCtrl",
        "Camera/Anchor/TeenPattiPanel/NetErrorMsgPopup! | NetErrorMsgCtrl",
        "Camera/Anchor/PreloaderPanel/{Preloader,PreloaderLayer}!",
        "CarouselContainer/Carousel Root Bg (2D)! | CarouselBgCtrl",
        "CarouselContainer/Carousel Root (2D)! | UIPanel UIDraggablePanel CarouselController",
        "CarouselContainer/Carousel Root (2D)/{" + string.Join(",", Modes) + "} | UIPanel CarouselData",
        "CarouselContainer/Carousel Root (2D) 1!",
        // screens
        "LoadingScreen | LoadingScreenController",
        "LoadingScreen/{GarrovanLogoTexture,GarrovanTxtTexture}!",
        "LoadingScreen/GameCont! | AudioSource",
        "LoadingScreen/GameCont/PreloaderTexture | Spin-",
        "LoadingScreen/GameCont/LoadingTxt | UILabel TweenAlpha>OnFadeOutCompletion@2 TweenAlphaCopy",
        "LoadingScreen/GameCont/LoginOptions!",
        "LobbyScreen | LobbyScreenCtrl AudioSource",
        "LobbyScreen/{LeftAnchor,CenterAnchor}",
        "LobbyScreen/RightAnchor/{AchievementBtn,VideoPlayBtn,Videolabel}!",
        "LobbyScreen/{BonusAnimSprite,TouchEffect}! | ParticleSystem",
        "GameplayScreen | GameplayManager AudioSource",
        "GameplayScreen/Table | GameTableCtrl AudioSource",
        "GameplayScreen/Table/Player{1,2,3,4,5} | PlayerCtrl",
        "GameplayScreen/Table/Player{1,2,3,4,5}/EmptyState",
        "GameplayScreen/Table/Player{1,2,3,4,5}/PlayingState!",
        "GameplayScreen/Table/Player{1,2,3,4,5}/PlayingState/{BlindState,SeenState}/TimerSprite | UISprite TimerCtrl",
        "GameplayScreen/Table/Player{1,2,3,4,5}/PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture{1,3} | TweenRotation2-",
        "GameplayScreen/{GameControl,TipBtn,GiftSprite}!",
        "GameplayScreen/CrownSprite! | CrownAnimCtrl TweenPosition->OnAnimComplete",
        "TutorialScreen/NUF | TutorialCtrl",
        // lobby panels
        "BootSelectionPanel | BootSelectionPanelCtrl",
        "SettingPanel | SettingPanelCtrl AudioSource",
        "SettingPanel/{Music,Sound,Vibration,FreeChip,Promos,Friends,Invite}ToogleBtn | ToggleBtnCtrl",
        "SettingPanel/LangContainer | LanguageCtrl",
        "SettingPanel/LangContainer/{Eng,Hindi,Gujrati,Marathi}ToogleBtn | LanguageOptCtrl",
        "AchievementPanel | AchievementCtrl AudioSource",
        "AchieLockedState | AchieLockedStateCtrl",
        "AchieUnlockedState | AchieUnlockedStateCtrl",
        "AchievementDetail | AchievementDetailCtrl",
        "Leaderboard | LeaderboardCtrl AudioSource",
        "Leaderboard/{GlobalBtn,FriendBtn} | LeaderboardOptCtrl",
        "LeaderboardPlayer | LeaderboardPlayerCtrl",
        "LbInviteFriend | LbInviteFriendCtrl",
        "PlayerInfo | PlayerInfoCtrl",
        "InvitePanel | InvitePanelCtrl AudioSource",
        "Store | StorePanelCtrl AudioSource",
        "StoreSingle | StoreSingleCtrl",
        "BonusChipSpinSprite | BonusChipAniCtrl UISprite TweenPosition->BonusChipAnimCompleted@1",
        "DailyLoginEffect",
        "ProfilePanel | PlayerProfileCtrl AudioSource",
        "BonusPanel | DailyLoginBonusCtrl",
        "AvatarPanel | AvatarPanelCtrl AudioSource",
        "SingleAvatar | SingleAvatarCtrl",
        "VideoPromoPanel | PromoPanelCtrl AudioSource",
        "KickMsgPanel | KickMsgPanelCtrl AudioSource",
        "FConnectPanel",
        "InGameNewsPanel | InGameNewsCtrl",
        "TournamentPopup | TournamentPopupCtrl",
        "PrivateTable | PrivateTableCtrl AudioSource",
        "PrivateTable/{CreateTableBtn,HistoryTableBtn} | PrivateTabCtrl",
        "PrivateTable/CreateTableCont/SetAmountCont/BootSlider | UISlider",
        // table panels and effects
        "InGameAchievementPopup | InGameAchievementCtrl AudioSource",
        "ChatPanel | ChatPanelCtrl",
        "QuickChatBtn/QuickChatDynamicBtn | QuickChatActionCtrl",
        "SideshowPanel | SideShowCtrl AudioSource",
        "InfoPanel | InfoPanelCtrl",
        "InfoPanel/{TableInfoBtn,HandRankingBtn,HowToPlayBtn} | InfoActionCtrl",
        "DealerChat | DealerChatCtrl",
        "GameBackMenu | GameBackMenuCtrl",
        "GiftPanel | GiftPanelCtrl",
        "GiftPanel/GiftScroller/Grid/Item{1,2,3,4,5,6,7,8,9,10,11,12} | OnGiftSelection",
        "DealerPanel | DealerPanelCtrl",
        "SingleDealer | SingleDealerCtrl",
        "MsgPopup | MsgPopupCtrl AudioSource TweenAlpha>OnCloseAnimCompleted@3",
        "TootTipPopup | ToolTipPopupCtrl AudioSource TweenAlpha>OnCloseAnimCompleted@3",
        "CardDistAnim | CardDistAnimCtrl",
        "CardDistAnim/Card_{1,2,3}_{1,2,3,4,5}! | UITexture AudioSource CardBlurCtrl TweenPosition>OnBlurCompletion@0.2",
        "HukamCardAnim | HukamCardAnimCtrl",
        "HukamCardAnim/CardTexture | TweenScale>OnBlurCompletion@0.5",
        "TrailChipAnim | TrailChipAnimCtrl",
        "TrailChipAnim/TrailChip4 | TweenPosition->OnTrailChipanimCompleted@0.5",
        "BetAnim | BetAnimCtrl TweenPosition->OnBetChipanimCompleted@0.5",
        "LevelUpStarAnim | LevelUpAnimCtrl AudioSource",
        "LevelUpStarAnim/StarGlow4 | TweenPosition->OnTrailStarAnimCompleted@0.5",
        "LevelUpEffect | LevelUpEffectCtrl",
        "LevelUpEffect/BaseElements/SunnyTexture! | UITexture TweenAlpha>OnSunnyAdded@1",
        "LevelUpEffect/BaseElements/SunnyDance{2,6,12,18,29}! | SpriteRenderer SunnyDanceCtrl TweenAlpha>AtLastFrame@2",
        "LevelUpEffect/BlackTexture! | UITexture TweenAlpha>OnSmokeEffectCompletion@0.5",
        "LevelUpEffect/{FlashEffectCont,FlashBoxTexture,GreenBoxTexture,SharingOptions}!",
        "WinAnimation", "BigWinEffect", "MovingAnim",
    };

    // "Owner.Field = object": the prefab (or, with a path, the scene object) each public field holds.
    static readonly string[] Fields =
    {
        "GameManager.LoadingScreenPrefab = LoadingScreen", "GameManager.LobbyScreenPrefab = LobbyScreen",
        "GameManager.GameplayScreenPrefab = GameplayScreen", "GameManager.TutorialScreenPrefab = TutorialScreen",
        "GameManager.Preloader = Camera/Anchor/PreloaderPanel/Preloader",
        "GameManager.ErrorMsgPopup = Camera/Anchor/TeenPattiPanel/ErrorMsgPopup",
        "GameManager.NetErrorMsgPopup = Camera/Anchor/TeenPattiPanel/NetErrorMsgPopup",
        "LobbyScreenCtrl.BootSelectionPanelPrefab = BootSelectionPanel", "LobbyScreenCtrl.SettingPanelPrefab = SettingPanel",
        "LobbyScreenCtrl.AchievementPanelPrefab = AchievementPanel", "LobbyScreenCtrl.LeaderboardPanelPrefab = Leaderboard",
        "LobbyScreenCtrl.PlayerInfoPrefab = PlayerInfo", "LobbyScreenCtrl.InvitePanelPrefab = InvitePanel",
        "LobbyScreenCtrl.StorePanelPrefab = Store", "LobbyScreenCtrl.ProfilePanelPrefab = ProfilePanel",
        "LobbyScreenCtrl.BonusPanelPrefab = BonusPanel", "LobbyScreenCtrl.AvatarPanelPrefab = AvatarPanel",
        "LobbyScreenCtrl.PromoPanelPrefab = VideoPromoPanel", "LobbyScreenCtrl.KickMsgPanelPrefab = KickMsgPanel",
        "LobbyScreenCtrl.FConnectPanelPrefab = FConnectPanel", "LobbyScreenCtrl.InGameNewsPanelPrefab = InGameNewsPanel",
        "LobbyScreenCtrl.TournamentPopupPrefab = TournamentPopup", "LobbyScreenCtrl.PrivateTablePrefab = PrivateTable",
        "UISlider.eventReceiver = PrivateTable",   // the boot slider sends OnSliderChange to its panel
        "GameplayManager.InGameAchievementPopupPrefab = InGameAchievementPopup", "GameplayManager.ChatPanelPrefab = ChatPanel",
        "GameplayManager.StorePanelPrefab = Store", "GameplayManager.WinAnimationPrefab = WinAnimation",
        "GameplayManager.SideShowPanelPrefab = SideshowPanel", "GameplayManager.InfoPanelPrefab = InfoPanel",
        "GameplayManager.DealerChatPrefab = DealerChat", "GameplayManager.BackMenuPrefab = GameBackMenu",
        "GameplayManager.GiftPanelprefab = GiftPanel", "GameplayManager.ProfilePanelprefab = ProfilePanel",
        "GameplayManager.InvitePanelPrefab = InvitePanel", "GameplayManager.CardDistAnimPrefab = CardDistAnim",
        "GameplayManager.DealerPanelPrefab = DealerPanel", "GameplayManager.MsgPopupPrefab = MsgPopup",
        "GameplayManager.ToolTipPopupPrefab = TootTipPopup", "GameplayManager.AchievementDetailedPrefab = AchievementDetail",
        "GameplayManager.TrailAnimPrefab = TrailChipAnim", "GameplayManager.BetAnimPrefab = BetAnim",
        "GameplayManager.LevelUpStarAnimPrefab = LevelUpStarAnim", "GameplayManager.LevelUpAnimPrefab = LevelUpEffect",
        "GameplayManager.HukamCardAnimPrefab = HukamCardAnim", "GameplayManager.BigWinEffectPrefab = BigWinEffect",
        "AchievementCtrl.LockedState = AchieLockedState", "AchievementCtrl.UnLockedState = AchieUnlockedState",
        "AchievementCtrl.AchievementDetailedPrefab = AchievementDetail", "AvatarPanelCtrl.SingleAvatarPrefab = SingleAvatar",
        "ChatPanelCtrl.QuickChatBtnPrefab = QuickChatBtn", "DailyLoginBonusCtrl.SpinPrefab = BonusChipSpinSprite",
        "DealerPanelCtrl.SingleDealerPrefab = SingleDealer", "LeaderboardCtrl.GlobalPlayerPrefab = LeaderboardPlayer",
        "LeaderboardCtrl.InvitePlayerPrefab = LbInviteFriend", "PlayerCtrl.MovingAnimPrefab = MovingAnim",
        "StorePanelCtrl.SpinPrefab = BonusChipSpinSprite", "StorePanelCtrl.StoreSinglePrefab = StoreSingle",
        "StorePanelCtrl.DailyLoginEffectPrefab = DailyLoginEffect",
        "CarouselController.mCenteredObject = CarouselContainer/Carousel Root (2D)/Classic",
    };

    static readonly Assembly[] Assemblies = { typeof(GameManager).Assembly, typeof(GameObject).Assembly };

    // A script, engine or NGUI component type by its name.
    public static Type TypeOf(string name) =>
        Assemblies.Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null)
        ?? throw new ArgumentException("no component type " + name);

    // Builds the scene and its prefabs, sets the fields, then activates it; returns the camera.
    public static GameObject Build()
    {
        var made = new Dictionary<string, GameObject>();
        GameObject Node(string path)
        {
            if (made.TryGetValue(path, out var g)) return g;
            int i = path.LastIndexOf('/');
            g = new GameObject(path.Substring(i + 1));
            if (i >= 0) g.transform.SetParent(Node(path.Substring(0, i)).transform);
            else if (SceneRoots.Contains(path)) g.SetActive(false);
            else Host.MakePrefab(g);
            return made[path] = g;
        }

        var wired = new List<(Component tween, string method, string duration)>();
        foreach (var line in Objects.SelectMany(Expand))
        {
            var parts = line.Split('|');
            var path = parts[0].Trim();
            bool inactive = path.EndsWith("!");
            var go = Node(path.TrimEnd('!'));
            if (inactive) go.SetActive(false);
            foreach (var spec in parts.Length > 1 ? parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0])
            {
                var m = System.Text.RegularExpressions.Regex.Match(spec, @"^(\w+)(-?)(?:>(\w+)(?:@([\d.]+))?)?$");
                var c = go.AddComponent(TypeOf(m.Groups[1].Value));
                if (m.Groups[2].Value == "-") ((Behaviour)c).enabled = false;
                if (m.Groups[3].Success) wired.Add((c, m.Groups[3].Value, m.Groups[4].Value));
            }
        }

        // Tween callbacks: the receiver is the nearest object up the tree with a script that has the method.
        foreach (var (tween, method, duration) in wired)
        {
            var t = tween.transform;
            while (t != null && !t.gameObject.GetComponents<MonoBehaviour>().Any(b => HasMethod(b.GetType(), method))) t = t.parent;
            Set(tween, "eventReceiver", t?.gameObject);
            Set(tween, "callWhenFinished", method);
            if (duration.Length > 0) Set(tween, "duration", float.Parse(duration, System.Globalization.CultureInfo.InvariantCulture));
        }

        var scripts = made.Values.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
        foreach (var line in Fields)
        {
            var (owner, field) = (line.Substring(0, line.IndexOf('.')), line.Substring(line.IndexOf('.') + 1, line.IndexOf('=') - line.IndexOf('.') - 1).Trim());
            var target = made[line.Substring(line.IndexOf('=') + 1).Trim()];
            foreach (var s in scripts.Where(s => s.GetType().Name == owner)) Set(s, field, target);
        }
        // A component field left empty holds the component of that type on the same object (as the editor links it).
        foreach (var s in scripts)
            foreach (var f in s.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(s) == null)
                    f.SetValue(s, s.gameObject.GetComponents<Component>().FirstOrDefault(f.FieldType.IsInstanceOfType));

        // The carousel's items: one texture per mode, all visible, so none is recycled and each child keeps its mode.
        var carousel = made["CarouselContainer/Carousel Root (2D)"].GetComponent<CarouselController>();
        foreach (var mode in Modes)
            carousel.SpriteList.Add(new CarouselItem { MyType = CarouselItemType.texture, MyTexture = Resources.Load(mode) as Texture2D });
        carousel.GridSize = new Vector2(200, 200);
        carousel.VisibleObjects = Modes.Length;
        carousel.AlphaDropOff = carousel.ScaleDropoff = AnimationCurve.Linear(0, 0, 1, 1);

        // The scene's own loading screen is a copy of the prefab, named as the scripts find it.
        var loading = UnityEngine.Object.Instantiate(made["LoadingScreen"], made["Camera/Anchor/TeenPattiPanel"].transform);
        loading.name = "LoadingScreen";

        foreach (var root in SceneRoots) made[root].SetActive(true);
        return made["Camera"];
    }

    static IEnumerable<string> Expand(string line)
    {
        int a = line.IndexOf('{'), b = line.IndexOf('}');
        if (a < 0) return new[] { line };
        return line.Substring(a + 1, b - a - 1).Split(',').SelectMany(x => Expand(line.Substring(0, a) + x + line.Substring(b + 1)));
    }

    static bool HasMethod(Type t, string name) =>
        t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null;

    static void Set(object o, string name, object value)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var f = o.GetType().GetField(name, all);
        if (f != null) { f.SetValue(o, value); return; }
        var p = o.GetType().GetProperty(name, all) ?? throw new MissingMemberException(o.GetType().Name, name);
        p.SetValue(o, value);
    }

    // The object at a path from a scene root, or null; a missing child is the engine's pending object (== null until used).
    public static Transform Find(string path)
    {
        int i = path.IndexOf('/');
        var root = GameObject.Find(i < 0 ? path : path.Substring(0, i));
        if (root == null) return null;
        return i < 0 ? root.transform : root.transform.Find(path.Substring(i + 1));
    }

    // A label's text at a path, or null when there is no such label.
    public static string Label(string path)
    {
        var t = Find(path);
        return t != null && t.gameObject.GetComponents<UILabel>().Length > 0 ? t.GetComponent<UILabel>().text : null;
    }

    // A button press: the script goes on the object if it is not there (the scene would hold it), then OnClick.
    // As in Unity, where a click comes during Update, the rest of that frame (no FixedUpdate, so no socket
    // message) runs before the next one: what the click destroyed is gone before a reply can arrive.
    public static void Click(string path, string script)
    {
        var go = (Find(path) ?? throw new ArgumentException("no object " + path)).gameObject;
        var type = TypeOf(script);
        if (go.GetComponent(type) == null) go.AddComponent(type);
        go.SendMessage("OnClick");
        Host.Step(0);
    }
}
