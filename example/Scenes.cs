/*
 * Builds in code the scenes and prefabs that the game's components expect to find. RegisterAll
 * creates one blank sprite, registers the effect, mesh, collectable, player, control, popup and
 * loading prefabs under resource paths inside a StandIn.Build callback, and then registers four
 * scene builder methods by name. Small helpers create GameObjects with a local position, a tag, a
 * collider, a sprite or UI parts, and the prefab and scene methods assign the results to the
 * public fields of the game components. The collectable prefabs are kept in static fields because
 * AppControlPrefab and Level1 read them, so they have to be created first.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor would hold: the scenes and prefabs the game loads, built from GameObjects
/// carrying the game's own components, wired as a scene wires them, with blank placeholder art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set by RegisterAll and read later by AppControlPrefab for the spawn lists and by Level1 for
    /// StartCollectable, so both see the prefabs of the latest RegisterAll call.
    /// </summary>
    public static GameObject Geschenk, Normal, Sweet, Hard;
    /// <summary>
    /// One sprite is shared by every Art object and by each sweet's SweetSprites list; it is
    /// replaced on each RegisterAll.
    /// </summary>
    static Sprite blank;

    /// <summary>Registers every scene and prefab the code loads (again after each StandIn.Reset).</summary>
    public static void RegisterAll()
    {
        // Created before the Build callback, because Art, CollectablePrefab and the scene builders
        // all read it.
        blank = new Sprite("Blank");
        StandIn.Build(() =>
        {
            // Four effect prefabs, each with a one-second lifetime, registered as Effects/
            // followed by their name.
            foreach (string name in new[] { "Achtung", "Attention", "AchtungScale", "ShrinkScale" })
                StandIn.RegisterAsset("Effects/" + name, Effect(name, 1f));
            // n runs from 1 to 30 inclusive, giving the paths Meshes/Num1TextMesh to
            // Meshes/Num30TextMesh, each with an empty mesh.
            for (int n = 1; n <= 30; n++)
                StandIn.RegisterAsset("Meshes/Num" + n + "TextMesh", new Mesh());

            // The assignment inside each call stores the prefab in its static field as well as
            // registering it. This has to happen before AppControlPrefab below, which copies these
            // fields into its spawn lists.
            StandIn.RegisterAsset("Prefabs/Collectables/Geschenk", Geschenk = CollectablePrefab("Geschenk", Collectable.CollectableType.geschenk, 1));
            StandIn.RegisterAsset("Prefabs/Collectables/Normal", Normal = CollectablePrefab("Normal", Collectable.CollectableType.normal, 1));
            // The points argument sets pointsMin and pointsMax to the same value, so each type has
            // a fixed value: 1 for Geschenk and Normal, 2 for Sweet and 3 for Hard.
            StandIn.RegisterAsset("Prefabs/Collectables/Sweet", Sweet = CollectablePrefab("Sweet", Collectable.CollectableType.sweet, 2));
            StandIn.RegisterAsset("Prefabs/Collectables/Hard", Hard = CollectablePrefab("Hard", Collectable.CollectableType.hard, 3));
            // ids 1 to 3 give six prefabs whose names match the PrefabStatic and PrefabMove
            // strings that AppControl.CreateDefaultData writes for its three players.
            for (int id = 1; id <= 3; id++)
            {
                StandIn.RegisterAsset("Prefabs/Players/Player" + id + "Static", PlayerPrefab("Player" + id + "Static", false));
                StandIn.RegisterAsset("Prefabs/Players/Player" + id + "Move", PlayerPrefab("Player" + id + "Move", true));
            }

            // Must come after the four collectable prefabs, whose fields it reads.
            StandIn.RegisterAsset("Prefabs/Controls/AppControl", AppControlPrefab());
            StandIn.RegisterAsset("Prefabs/Controls/AdControl", Prefab<AdControl>("AdControl"));
            StandIn.RegisterAsset("Prefabs/AdcManager", Prefab<AdcAds>("AdcManager"));
            StandIn.RegisterAsset("Prefabs/Popup", PopupPrefab());
            StandIn.RegisterAsset("Prefabs/Loading", LoadingPrefab());
        });

        // The names match the strings passed to SceneManager.LoadScene: MainMenu and Tutorial in
        // AppControl, Level1 as each default player's LevelName, and TutorialMove, which
        // Round.Start looks for.
        StandIn.RegisterScene("MainMenu", MainMenu);
        StandIn.RegisterScene("Tutorial", Tutorial);
        StandIn.RegisterScene("TutorialMove", TutorialMove);
        StandIn.RegisterScene("Level1", Level1);
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Obj(string name, Transform parent = null, string tag = null, float x = 0, float y = 0, bool rect = false)
    {
        // With rect set, the object gets a RectTransform for UI use (texts, buttons, canvases, the
        // scroll list); otherwise it gets a plain Transform.
        GameObject g = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false to SetParent keeps local values. x and y are then written as
        // localPosition, so they are offsets from the parent, or world positions when there is no
        // parent.
        if (parent != null) g.transform.SetParent(parent, false);
        if (tag != null) g.tag = tag;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static GameObject Art(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject g = Obj(name, parent, null, x, y);
        // Gives the object a visible renderer showing the shared blank sprite.
        g.AddComponent<SpriteRenderer>().sprite = blank;
        return g;
    }

    /// <summary>A tagged object with the collider physics needs to report its contacts.</summary>
    static GameObject Box(string name, Transform parent, string tag, float x, float y, float w, float h, bool trigger = false)
    {
        GameObject g = Obj(name, parent, tag, x, y);
        // Only TopBorder passes trigger as true, so it reports overlaps, while walls, blocks,
        // Stachel and LandArea are solid.
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return g;
    }

    static TextMeshPro Text(string name, Transform parent, float x = 0, float y = 0)
    {
        // Created with a RectTransform. MissionPanel depends on this when it casts its text
        // children to RectTransform.
        return Obj(name, parent, null, x, y, true).AddComponent<TextMeshPro>();
    }

    static Button Btn(string name, Transform parent, UnityAction onClick = null)
    {
        GameObject g = Obj(name, parent, null, 0, 0, true);
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        // The listener is optional. Close, No, Yes and SkipButton get none here, while Play, Prev,
        // Next, Start, PauseButton, Resume and Menu do.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static GameObject Prefab<T>(string name) where T : Component
    {
        // A prefab holding just one component of type T with default field values.
        GameObject p = StandIn.NewPrefab(name);
        p.AddComponent<T>();
        return p;
    }

    static AudioClip Clip(string name) { return new AudioClip(name); }

    /// <summary>A short-lived effect: particles, a "Point" child for the number mesh, removed after time.</summary>
    static GameObject Effect(string name, float time)
    {
        // Each effect has particles on its root and on a child named Point, and a RemoveAfterTime
        // set to the given time (1 or 0.5 at the shown call sites).
        GameObject p = StandIn.NewPrefab(name);
        GameObject point = Obj("Point", p.transform);
        point.AddComponent<ParticleSystem>();
        point.AddComponent<ParticleSystemRenderer>();
        p.AddComponent<ParticleSystem>();
        p.AddComponent<RemoveAfterTime>().removeAfterTime = time;
        return p;
    }

    static void CameraAndEvents()
    {
        // Tagging this object MainCamera lets Camera.main find it.
        Obj("Main Camera", null, "MainCamera", 0, 0).AddComponent<Camera>();
        // Button and toggle UI components rely on an EventSystem in the scene.
        Obj("EventSystem").AddComponent<EventSystem>();
    }

    // ---------------------------------------------------------------- prefabs

    /// <summary>A piece: a parent swinging sideways, holding the rising child with the Collectable.</summary>
    public static GameObject CollectablePrefab(string name, Collectable.CollectableType type, float points)
    {
        // The returned root is what gets spawned. Round.Current reads the Collectable's parent
        // position, which is this root, and GetRandomCollectable finds the type with
        // GetComponentInChildren.
        GameObject root = StandIn.NewPrefab(name);
        GameObject piece = Obj("Piece", root.transform, "Collectable");
        GameObject sprite = Art("Sprite", piece.transform);
        // Only the sweet type gets a Sweet child; for all other types the field stays null.
        GameObject sweet = type == Collectable.CollectableType.sweet ? Art("Sweet", piece.transform) : null;
        Collectable c = piece.AddComponent<Collectable>();
        c.collectableType = type;
        c.Sprite = sprite;
        c.Sweet = sweet;
        c.SweetSprites = new List<Sprite> { blank };
        c.pointsMin = c.pointsMax = points;
        c.pickupEffect = Effect("Pickup", 1f).transform;
        c.destroyEffect = Effect("Destroy", 0.5f).transform;
        // A single perfect-pickup entry with Value -1 and an empty Settings array.
        c.pickupEffectPerfect = new List<PickupEffect> { new PickupEffect { Value = -1, Effect = Effect("PickupPerfect", 1f).transform, Settings = new PickupEffectSettings[0] } };
        // The mover and the collider sit on the same Piece object as Collectable, which is the
        // object Round.Catch passes to StandIn.Collide.
        piece.AddComponent<CollectableMove2>();
        piece.AddComponent<CircleCollider2D>();
        return root;
    }

    /// <summary>A ball: Player on child 0 with its body and collider, the sprite under its own
    /// parent (squashed), the shadow on the ground; GyroControl steers the Move ones.</summary>
    static GameObject PlayerPrefab(string name, bool move)
    {
        GameObject root = StandIn.NewPrefab(name);
        // Player, its Rigidbody2D and its collider share this child. Round.Land reads the body
        // through ball.GetComponent, so they must stay on the same object.
        GameObject ball = Obj("Ball", root.transform, "Player", 0, -3.5f);
        // The sprite sits under its own Body parent at the ball's height (-3.5), and the shadow
        // sits half a unit lower at -4.
        GameObject sprite = Art("Sprite", Obj("Body", root.transform, null, 0, -3.5f).transform);
        GameObject shadow = Art("Shadow", root.transform, 0, -4f);
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>();
        Player p = ball.AddComponent<Player>();
        p.sprite = sprite.transform;
        p.shadow = shadow.transform;
        p.IdleAnimation = ball.AddComponent<Animator>();
        p.soundJump = Clip("Jump");
        p.deathEffect = Effect("Death", 0.5f).transform;
        p.deathEffectStachel = Effect("DeathStachel", 0.5f).transform;
        p.pickupEffect = Effect("BallPickup", 0.5f).transform;
        p.pickupEffectPerfect = Effect("BallPickupPerfect", 0.5f).transform;
        p.bounceEffect = Effect("Bounce", 0.5f).transform;
        p.StreifEffectStart = Effect("StreifStart", 0.5f).transform;
        p.StreifEffectEnd = Effect("StreifEnd", 0.5f).transform;
        // Only the Move variants get GyroControl; the Static ones are otherwise identical.
        if (move) ball.AddComponent<GyroControl>();
        return root;
    }

    /// <summary>The spawn pot: geschenke and sweets first, hard pieces from the fifth hit on; the
    /// pieces shrink from the tenth.</summary>
    static GameObject AppControlPrefab()
    {
        GameObject p = StandIn.NewPrefab("AppControl");
        AppControl app = p.AddComponent<AppControl>();
        // Worked example for CalcCollectableScale: 12 hits matches the entries at 0 and 10, the
        // higher one wins, and the scale is 0.8. From 20 hits on, the scale is 0.6.
        app.CollectableScales = new List<CollectableScale> { new CollectableScale { Hits = 0, Scale = 1f }, new CollectableScale { Hits = 10, Scale = 0.8f }, new CollectableScale { Hits = 20, Scale = 0.6f } };
        // Below 5 hits the pot holds four pieces with Geschenk twice and no Hard. From 5 hits on
        // it holds six, two of them Hard. Crossing 5 refills the pot because the source entry
        // changes.
        app.HardSpawns = new List<HardSpawn> {
            new HardSpawn { Hits = 0, Collectables = new List<GameObject> { Geschenk, Normal, Sweet, Geschenk } },
            new HardSpawn { Hits = 5, Collectables = new List<GameObject> { Geschenk, Normal, Sweet, Hard, Geschenk, Hard } },
        };
        return p;
    }

    static GameObject PopupPrefab()
    {
        GameObject p = StandIn.NewPrefab("Popup");
        // PopupObject carries the backing Image, and Container holds the text and the three
        // buttons; none of the buttons get a listener here.
        GameObject back = Obj("PopupObject", p.transform, null, 0, 0, true);
        GameObject box = Obj("Container", back.transform, null, 0, 0, true);
        TextMeshProUGUI text = Obj("PopupText", box.transform, null, 0, 0, true).AddComponent<TextMeshProUGUI>();
        Button close = Btn("Close", box.transform), no = Btn("No", box.transform), yes = Btn("Yes", box.transform);
        back.AddComponent<Image>();
        Popup popup = p.AddComponent<Popup>();
        popup.popupObject = back;
        popup.popupContainer = box;
        popup.popupText = text;
        popup.closeButton = close;
        popup.negativeButton = no;
        popup.positiveButton = yes;
        return p;
    }

    static GameObject LoadingPrefab()
    {
        GameObject p = StandIn.NewPrefab("Loading");
        // The icon sits inside Container, and both are handed to Loading.
        GameObject container = Obj("Container", p.transform);
        GameObject icon = Art("Icon", container.transform);
        Loading l = p.AddComponent<Loading>();
        l.Container = container;
        l.LoadingIcon = icon;
        return p;
    }

    // ---------------------------------------------------------------- scenes

    /// <summary>The mission panel: title, description, progress and the skip button.</summary>
    static GameObject MissionPanel(bool animate)
    {
        // The panel's children are created in a fixed order: title, description, progress, skip.
        GameObject panel = Obj("MissionPanel");
        Text("MissionTitle", panel.transform);
        Text("MissionDesc", panel.transform);
        Text("MissionProgress", panel.transform);
        Btn("SkipButton", panel.transform);
        SetMissionInfo info = panel.AddComponent<SetMissionInfo>();
        // GetChild indices 0 to 3 depend on the creation order above, so inserting a child earlier
        // would mismatch the fields. The RectTransform casts work because Text and Btn build with
        // rect set.
        info.missionTitle = (RectTransform)panel.transform.GetChild(0);
        info.missionDesc = (RectTransform)panel.transform.GetChild(1);
        info.missionProgress = (RectTransform)panel.transform.GetChild(2);
        info.SkipButton = panel.transform.GetChild(3);
        // Only Level1 passes true and gets AnimateMission; the main menu panel stays still.
        if (animate) panel.AddComponent<AnimateMission>();
        return panel;
    }

    static void MainMenu()
    {
        CameraAndEvents();
        // The LandArea box is centred at -4.5 and is one unit tall, so its top is at -4. The menu
        // ball at -3.5 rests above it, and the shadow sits at -4.
        Box("LandArea", null, "LandArea", 0, -4.5f, 12, 1);
        GameObject menuBall = Obj("MenuBall", null, null, 0, -3.5f);
        GameObject menuShadow = Art("MenuShadow", null, 0, -4f);
        menuBall.AddComponent<Rigidbody2D>();
        menuBall.AddComponent<CircleCollider2D>();
        menuBall.AddComponent<SpriteRenderer>().sprite = blank;
        menuBall.AddComponent<PlayerJump>().shadow = menuShadow.transform;

        GameObject list = Obj("UnlockableList", null, null, 0, 1, true);
        GameObject content = Obj("Content", list.transform, null, 0, 0, true);
        ScrollRect scroll = list.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)content.transform;
        // Only horizontal scrolling is enabled, which fits elements laid out along x.
        scroll.vertical = false;
        UnlockableList ul = list.AddComponent<UnlockableList>();
        list.AddComponent<SnapScrollRect>();
        ul.NameField = Text("PlayerName", null, 0, 3);
        ul.Freeze = Art("Freeze", null);
        ul.Finger = Art("Finger", null, 0, -1);
        // Finger starts inactive.
        ul.Finger.SetActive(false);
        for (int id = 1; id <= 3; id++)
        {
            // Elements are spaced 3 units apart on the content (x = 0, 3, 6), and their
            // unlockableId values match the default player ids 1 to 3.
            GameObject e = Obj("Element" + id, content.transform, null, (id - 1) * 3f, 0, true);
            UnlockableListElement el = e.AddComponent<UnlockableListElement>();
            el.unlockableId = id;
            el.unlockableList = ul;
            el.spriteStatic = Art("SpriteStatic", e.transform).transform;
            el.spriteMove = Art("SpriteMove", e.transform).transform;
            el.lockedView = Art("Locked", e.transform).transform;
            el.unlockedView = Art("Unlocked", e.transform).transform;
            el.missionIcon = Art("MissionIcon", e.transform).transform;
            el.unlockedView.gameObject.AddComponent<Animator>();
        }
        GameObject toggle = Obj("MoveToggle", null, null, 0, -2, true);
        toggle.AddComponent<Image>();
        ul.MoveToggle = toggle.AddComponent<Toggle>();
        // Changing the toggle calls UnlockableList.OnToggleMoveMode with the new value.
        ul.MoveToggle.onValueChanged.AddListener(ul.OnToggleMoveMode);

        MissionPanel(false);
        SetScores scores = Obj("Scores").AddComponent<SetScores>();
        scores.Tagesscore = Text("Tagesscore", scores.transform);
        scores.Highscore = Text("Highscore", scores.transform);
        scores.Punktzahl = Text("Punktzahl", scores.transform);
        // Round.Start clicks this button; StartLevel saves and then loads either Tutorial or the
        // active player's level.
        Btn("Play", null, () => AppControl.i.StartLevel());
    }

    static void Tutorial()
    {
        CameraAndEvents();
        GameObject t = Obj("Tutorial");
        // Three pages are created as children of the Tutorial object before the Tutorial component
        // is added.
        for (int n = 0; n < 3; n++) Art("Page" + n, t.transform);
        Tutorial tutorial = t.AddComponent<Tutorial>();
        tutorial.TutorialText = Text("TutorialText", null, 0, -3);
        tutorial.ButtonPrev = Btn("Prev", null, tutorial.ShowPrev);
        tutorial.ButtonNext = Btn("Next", null, tutorial.ShowNext);
        // Every tutorial button is bound to a Tutorial method. Round.Start clicks Next until it
        // can find an object named Start.
        tutorial.ButtonStart = Btn("Start", null, tutorial.EndTutorial);
    }

    static void TutorialMove()
    {
        CameraAndEvents();
        TutorialMove t = Obj("TutorialMove").AddComponent<TutorialMove>();
        t.TutorialText = Text("TutorialText", null, 0, -3);
        // This scene has only a Start button, bound to TutorialMove.EndTutorial.
        t.ButtonStart = Btn("Start", null, t.EndTutorial);
    }

    public static void Level1()
    {
        CameraAndEvents();
        // TopBorder is a 12-unit-wide trigger at y 5; Round.Miss waits until the piece reaches
        // this y and then reports the overlap.
        GameObject top = Box("TopBorder", null, "TopBorder", 0, 5f, 12, 0.5f, true);
        Box("LandArea", null, "LandArea", 0, -4.5f, 12, 1);
        ResizeBorders borders = Obj("Borders").AddComponent<ResizeBorders>();
        // The walls at x ±5.5 are one unit wide, so their inner faces are at ±5, and each is 12
        // tall.
        borders.WallLeft = Box("WallLeft", null, "Wall", -5.5f, 0, 1, 12).transform;
        borders.WallRight = Box("WallRight", null, "Wall", 5.5f, 0, 1, 12).transform;
        // The Hindernis object holding the Stachel box is passed to GameControl below.
        GameObject hindernis = Obj("Hindernis");
        Box("Stachel", hindernis.transform, "Stachel", 0, -1.5f, 1, 0.5f);
        GameObject blocks = Obj("Blocks", null, "Blocks");
        // Two blocks at x ±3 and y -2, grouped under an object tagged Blocks.
        Box("BlockLeft", blocks.transform, "Block", -3, -2, 1.5f, 0.5f);
        Box("BlockRight", blocks.transform, "Block", 3, -2, 1.5f, 0.5f);

        GameControl gc = Obj("GameControl").AddComponent<GameControl>();
        gc.Music = Clip("Music");
        gc.soundGameOver = Clip("GameOver");
        // The first piece of a round is always the Geschenk prefab from the static field.
        gc.StartCollectable = Geschenk;
        gc.Hindernis = hindernis.transform;

        GameObject game = Obj("GameCanvas", null, null, 0, 0, true);
        game.AddComponent<Canvas>();
        gc.scoreUpdate = Obj("Score", game.transform).AddComponent<UpdateScore>();
        gc.scoreUpdate.ScoreText = Text("ScoreText", gc.scoreUpdate.transform, 0, 4);
        gc.scoreUpdate.DescText = Text("ScoreDesc", gc.scoreUpdate.transform, 0, 3.5f);
        // The pause button calls Pause(true), Resume on the pause canvas calls Unpause, and Menu
        // returns to the main menu through AppControl.
        Btn("PauseButton", game.transform, () => gc.Pause(true));
        gc.CounterText = Text("CounterText", Obj("Counter", game.transform).transform, 0, 3);
        gc.gameCanvas = game.transform;

        GameObject pause = Obj("PauseCanvas", null, null, 0, 0, true);
        pause.AddComponent<Canvas>();
        Btn("Resume", pause.transform, gc.Unpause);
        Btn("Menu", pause.transform, () => AppControl.i.GotoMainMenu());
        gc.pauseCanvas = pause.transform;
        GameObject over = Obj("GameOverCanvas", null, null, 0, 0, true);
        over.AddComponent<Canvas>();
        gc.gameOverCanvas = over.transform;

        MissionPanel(true);
        gc.MissionFinish = Obj("MissionFinish").AddComponent<ShowFinishedMission>();
        gc.MissionFinish.Title = Text("MissionFinishTitle", gc.MissionFinish.transform);
        gc.MissionFinish.Desc = Text("MissionFinishDesc", gc.MissionFinish.transform);
        gc.PerfectHitText = Obj("PerfectHitText").AddComponent<ShowPerfectHitText>();
        gc.PerfectHitText.Text1 = Text("PerfectText1", gc.PerfectHitText.transform);
        gc.PerfectHitText.Text2 = Text("PerfectText2", gc.PerfectHitText.transform);
        GameObject flash = Obj("Flash", null, null, 0, 0, true);
        // Flash starts with its Image disabled, and Fade below starts with its GUITexture
        // disabled.
        flash.AddComponent<Image>().enabled = false;
        gc.ScreenFlash = flash.AddComponent<FlashScreen>();
        GameObject fade = Obj("Fade");
        Obj("FadeParticles", fade.transform).AddComponent<ParticleSystem>();
        fade.AddComponent<GUITexture>().enabled = false;
        gc.ScreenFade = fade.AddComponent<FadeScreen>();
    }
}
