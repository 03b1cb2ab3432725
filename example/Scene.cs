// The host's scene: what the Unity editor's scene and prefabs hold, built in code. Art is blank
// (placeholder sprites on blank textures) and clips are silent.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Layer index for monster parts and the boss root; MonsterMasher gets it as the mask 1
    /// &lt;&lt; 8 = 256, not as the index.
    /// </summary>
    public const int MonsterLayer = 8;

    /// <summary>
    /// The parent is set before localPosition because the parent setter keeps the world position.
    /// Setting x and y afterwards makes them relative to the parent, so a child made at (0, 0.8)
    /// sits 0.8 above its parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x, float y, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The pivot is the centre and ppu pixels make one world unit: the default 64-pixel sprite
    /// spans 1 unit and the 128-pixel pumpkin 2 units, which matches its 2×2 box.
    /// </summary>
    static UnityEngine.Sprite Blank(string name, int size = 64, float ppu = 64)
    {
        var s = UnityEngine.Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), ppu);
        s.name = name;
        return s;
    }

    static AudioClip Silent(string name, float seconds = 0.5f)
    {
        // Mono at 44100 Hz: the default half second gives 22050 samples.
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    static AudioClip[] Silent(string name, int count)
    {
        // Names run from 1: Silent("Death", 3) gives Death1, Death2 and Death3.
        return Enumerable.Range(1, count).Select(i => Silent(name + i)).ToArray();
    }

    static SpriteRenderer Sprite(GameObject go, string sprite)
    {
        var r = go.AddComponent<SpriteRenderer>();
        r.sprite = Blank(sprite);
        return r;
    }

    static BoxCollider Box(GameObject go, float w, float h, bool trigger)
    {
        var b = go.AddComponent<BoxCollider>();
        b.size = new Vector3(w, h, 1);
        b.isTrigger = trigger;
        return b;
    }

    static GameObject Poof()
    {
        // A template built once and handed to every monster part and to the boss as PoofEmmiter.
        var poof = Make("Poof", null, 0, 0, typeof(ParticleSystem));
        Sprite(poof, "Poof");
        return Engine.MakeAsset(poof);
    }

    static GameObject MonsterPrefab(GameObject poof)
    {
        var root = Make("Monster", null, 0, -1);
        var parts = Make("PartsCont", root, 0, 0);
        // Builds one part on the monster layer with a named sprite and an Ice child over it. It
        // also gets a MonsterPart holding a square trigger box of the given size and the shared
        // poof.
        Func<string, GameObject, float, float, float, MonsterPart.Type, GameObject> part = (name, parent, x, y, size, type) =>
        {
            var go = Make(name, parent, x, y);
            go.layer = MonsterLayer;
            Sprite(go, name);
            var ice = Make("Ice", go, 0, 0);
            Sprite(ice, "Ice");
            var p = go.AddComponent<MonsterPart>();
            p.type = type;
            p.myCollider = Box(go, size, size, true);
            p.Ice = ice;
            p.PoofEmmiter = poof;
            return go;
        };
        var m = root.AddComponent<Monster>();
        m.PartsCont = parts;
        // Parts nest so each one moves with the one below: Legs under PartsCont, Torso on Legs,
        // and Head and both arms on Torso. With the root at y -1, Legs sit at -0.6, Torso at 0.2
        // and Head at 1.05.
        m.Legs = part("Legs", parts, 0, 0.4f, 0.8f, MonsterPart.Type.legs);
        m.Torso = part("Torso", m.Legs, 0, 0.8f, 0.8f, MonsterPart.Type.torso);
        m.Head = part("Head", m.Torso, 0, 0.85f, 0.8f, MonsterPart.Type.head);
        m.Arm_L = part("Arm_L", m.Torso, -0.65f, 0.1f, 0.5f, MonsterPart.Type.arm);
        m.Arm_R = part("Arm_R", m.Torso, 0.65f, 0.1f, 0.5f, MonsterPart.Type.arm);
        // The scarf rides on the torso but has no MonsterPart, collider or monster layer, so it
        // has no hit box of its own.
        m.Scarf = Make("Scarf", m.Torso, 0, 0.45f);
        Sprite(m.Scarf, "Scarf");
        m.HeadSprites = new[] { Blank("Head_A"), Blank("Head_B"), Blank("Head_C") };
        // Runs after all parts exist and searches the whole tree, so nested parts such as Head and
        // the arms get the back-reference too.
        foreach (var p in root.GetComponentsInChildren<MonsterPart>()) p.monsterObj = m;
        return Engine.MakeAsset(root);
    }

    static GameObject BossPrefab(GameObject poof)
    {
        var root = Make("BossMonster", null, 0, 0);
        // Unlike the plain monster, the root itself is on the monster layer and carries the
        // MonsterPart, with bossObj set and monsterObj left unset.
        root.layer = MonsterLayer;
        var parts = Make("PartsCont", root, 0, 0);
        Sprite(Make("Ball", parts, 0, 0), "Boss");
        var boss = root.AddComponent<BossMonster>();
        boss.PartsCont = parts;
        var p = root.AddComponent<MonsterPart>();
        p.type = MonsterPart.Type.boss;
        p.bossObj = boss;
        p.myCollider = Box(root, 2, 2, true);
        p.PoofEmmiter = poof;
        return Engine.MakeAsset(root);
    }

    static GameObject PumpkinPrefab()
    {
        var root = Make("JackOLantern", null, 0, 0);
        var r = root.AddComponent<SpriteRenderer>();
        r.sprite = Blank("Pumpkin", 128);
        // Not a trigger, unlike the boxes on the monster parts.
        Box(root, 2, 2, false);
        // The only pie option is the pumpkin's own sprite, and the exploder targets the pumpkin
        // root.
        root.AddComponent<JackoLantern>().PieOptions = new[] { r.sprite };
        root.AddComponent<SpriteExploder>().ExplodeTarget = root;
        return Engine.MakeAsset(root);
    }

    static Text Label(string name, GameObject parent, float x, float y, string text = "")
    {
        var t = Make(name, parent, x, y, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Picture(string name, GameObject parent, float x, float y, string sprite)
    {
        var i = Make(name, parent, x, y, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        i.sprite = Blank(sprite);
        return i;
    }

    /// <summary>A button named after the public method it calls, with its ButtonSound.</summary>
    static GameObject Button(GameObject panel, float x, float y, Action call, string method)
    {
        // The object is named after the method, which is how Host's click command finds it; the
        // lambda defers to the bound delegate.
        var b = Picture(method, panel, x, y, "Button").gameObject;
        b.AddComponent<Button>().onClick.AddListener(() => call());
        b.AddComponent<ButtonSound>();
        return b;
    }

    static GameObject Panel(string name, GameObject canvas)
    {
        // Panels sit at the screen centre and start inactive, and their scripts wake on the first
        // SetActive(true). Their children's offsets count from the centre, so (0, -100) is 100
        // pixels below it.
        var p = Make(name, canvas, Screen.width / 2, Screen.height / 2, typeof(RectTransform));
        p.SetActive(false);
        return p;
    }

    /// <summary>Builds the scene and wakes it, as Unity loads a scene.</summary>
    public static void Build()
    {
        // While Loading is set, AddComponent, SetActive and Instantiate skip Awake, so no script
        // wakes before every reference below is wired; Engine.Load closes the build.
        Engine.Loading = true;
        var poof = Poof();
        var camera = Make("Main Camera", null, 0, 3, typeof(Camera));
        camera.transform.position = new Vector3(0, 3, -10);
        // In Unity terms the orthographic size is half the view height, so with the camera at y 3
        // the view spans y -3 to 9.
        camera.GetComponent<Camera>().orthographicSize = 6;
        Make("EventSystem", null, 0, 0, typeof(UnityEngine.EventSystems.EventSystem));

        var game = Make("MonsterMasher", null, 0, 0);
        var mm = game.AddComponent<MonsterMasher>();
        var sound = game.AddComponent<MMSoundController>();
        var board = game.AddComponent<LeaderBoard>();
        var achievements = game.AddComponent<Achievements>();
        game.AddComponent<USocialController>();
        game.AddComponent<MMShareer>();
        game.AddComponent<AudioVolumeEditor>();
        var share = game.AddComponent<GalrivioSocialShare>();
        // An environment variable overrides the component's default ID; when it is unset, the
        // default stays.
        share.Facebook_ApId = Environment.GetEnvironmentVariable("FACEBOOK_APP_ID") ?? share.Facebook_ApId;
        var analytics = game.AddComponent<GalrivioAnalytics>();
        // A missing or non-numeric value fails TryParse and keeps the default.
        analytics.applicationId = int.TryParse(Environment.GetEnvironmentVariable("ANALYTICS_APP_ID"), out int id) ? id : analytics.applicationId;

        sound.Bounce = Silent("Bounce");
        sound.Pop = Silent("Pop");
        sound.Bells = Silent("Bells");
        sound.rageSpawn = Silent("RageSpawn", 2);
        sound.death = Silent("Death", 3);
        sound.win = Silent("Win", 2);
        sound.Fall = Silent("Fall", 2);
        sound.Explode = Silent("Explode", 2);
        sound.MenuWoosh = Silent("MenuWoosh");
        // The float argument picks the single-clip overload and gives one 2-second clip, where an
        // int count would give an array.
        sound.HighScore = Silent("HighScore", 2f);
        sound.Tap = Silent("Tap");
        sound.comboLost = Silent("ComboLost");

        mm.MonsterPrefab = MonsterPrefab(poof);
        mm.BossMonsterPrefab = BossPrefab(poof);
        mm.JackOLanternPrefab = PumpkinPrefab();
        mm.MMObjCont = Make("MMObjCont", null, 0, 0);
        mm.MonsterLayer = 1 << MonsterLayer;
        mm.AudioOn_Sprite = Blank("AudioOn_Sprite");
        mm.AudioOff_Sprite = Blank("AudioOff_Sprite");
        mm.PumkinSmoke = Make("PumpkinSmoke", null, 0, 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // The smoke plays once for one second instead of looping.
        mm.PumkinSmoke.loop = false;
        mm.PumkinSmoke.duration = 1;
        // Three firework emitters at x -6, 0 and 6 and at y 7, inside the view's top edge of 9.
        mm.FireWorks = new[] { -6f, 0f, 6f }.Select(x => Make("FireWorks", null, x, 7, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).ToArray();

        var canvas = Make("UI", null, 0, 0, typeof(RectTransform));
        mm.UIPanel = canvas;
        var ui = canvas.AddComponent<UiController>();
        // The canvas sits at the origin, so the stats text is placed at absolute pixel (1100,
        // 360).
        ui.StatsText = Label("Stats", canvas, 1100, 360);

        var main = ui.MainPanel = Panel("MainPanel", canvas);
        Button(main, 0, 0, mm.StartGame, "StartGame");
        Button(main, 0, -100, mm.GoToHelp, "GoToHelp");
        mm.MuteImage = Button(main, 540, -300, mm.ToggleAudio, "ToggleAudio").GetComponent<Image>();
        // Leaderboard and achievement buttons appear on both the main and replay panels under the
        // same names; all four are gathered into SocialRelientButtons below.
        var mainBoards = Button(main, -100, -200, board.ShowLeaderboards_request, "ShowLeaderboards_request");
        var mainAchievements = Button(main, 100, -200, achievements.ShowAchievements_request, "ShowAchievements_request");

        var play = ui.GamePanel = Panel("GamePanel", canvas);
        ui.scoreBoard = Label("ScoreBoard", play, 0, 300, "0");
        ui.ComboBoardOBJ = Picture("ComboBoard", play, 500, 300, "ComboBoard").gameObject;
        ui.ComboBoard = Label("ComboText", ui.ComboBoardOBJ, 0, 0);
        // The combo board starts hidden, as does the high-score picture on the replay panel.
        ui.ComboBoardOBJ.SetActive(false);

        var replay = ui.ReplayPanel = Panel("ReplayPanel", canvas);
        ui.FinalScore = Label("FinalScore", replay, 0, 150);
        ui.FinalCombo = Label("FinalCombo", replay, 0, 80);
        ui.HighScore = Picture("HighScore", replay, 0, 250, "HighScore").gameObject;
        ui.HighScore.SetActive(false);
        Button(replay, 0, -50, mm.Restart, "Restart");
        Button(replay, -100, -150, mm.TweetIt, "TweetIt");
        Button(replay, 100, -150, mm.Shareit, "Shareit");
        var replayBoards = Button(replay, -100, -250, board.ShowLeaderboards_request, "ShowLeaderboards_request");
        var replayAchievements = Button(replay, 100, -250, achievements.ShowAchievements_request, "ShowAchievements_request");
        ui.SocialRelientButtons = new[] { mainBoards, mainAchievements, replayBoards, replayAchievements };

        var help = ui.HelpPanel = Panel("HelpPanel", canvas);
        Picture("HelpImage", help, 0, 50, "Help");
        Button(help, 0, -250, mm.GoToMain, "GoToMain");

        var promo = ui.PromoPanel = Panel("PromoPanel", canvas);
        var promoPanel = promo.AddComponent<PromoPanel>();
        ui.PromoScoreText = Label("PromoScore", promo, 0, 150);
        promoPanel.ProgressBar = Picture("ProgressBar", promo, 0, 50, "ProgressBar");
        Button(promo, 0, -100, promoPanel.VideoButtonPressed, "VideoButtonPressed");
        Button(promo, 0, -200, promoPanel.CancelButtonPressed, "CancelButtonPressed");

        var loading = canvas.AddComponent<LoadingScreen>();
        loading.LoadingPanel = Panel("LoadingPanel", canvas);
        loading.spinner = Picture("Spinner", loading.LoadingPanel, 0, 0, "Spinner").gameObject;

        Engine.Load();
    }
}
