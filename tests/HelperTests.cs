/*
 * Runs the UI and scene helper components, either in the booted scenes or in small object trees
 * built inside StandIn.Build, and advances time with Run, Step and RunFrames. After each advance
 * the tests read only visible state, such as which objects are active, scales, alphas, texts,
 * positions, played sounds and animations. A round started by Round.Start supplies the screen
 * fade, flash and perfect-hit text, and Round.Piece and Round.CatchAndLand drive them. Most tests
 * end by requiring StandIn.Errors to be empty.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The popup and loader, the debug lines, the screen effects and the scene helpers (jobs 18 to 22),
/// in the example's scenes or in small worlds built as a scene would hold them.
/// </summary>
public class HelperTests
{
    public HelperTests()
    {
        World.Fresh();
        Scenes.RegisterAll();
    }

    /// <summary>
    /// Parents without keeping the world position (SetParent with false) and then sets the local
    /// position, so x and y are relative to the parent and z is always 0.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// Allows 0.05 units of distance for positions reached by stepping time, and prints the actual
    /// vector on failure.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.05f, actual.ToString());

    [Fact]
    public void ThePopupShowsClosesAndCallsBackOnceAndTheLoaderSpins()
    {
        Popup popup = Popup.i;
        popup.Show("Hello");
        // Show must reuse the same popup, leaving exactly one in the scene.
        Assert.Same(popup, Popup.i);
        Assert.Single(Object.FindObjectsOfType<Popup>());
        Assert.Equal("Hello", popup.popupText.text);
        // A message without callbacks shows only the close button; 0.4 s then brings the container
        // to full scale.
        Assert.Equal(new[] { true, false, false }, new[] { popup.closeButton, popup.positiveButton, popup.negativeButton }.Select(b => b.gameObject.activeSelf));
        StandIn.Run(0.4f);
        Assert.Equal(Vector3.one, popup.popupContainer.transform.localScale);

        int yes = 0, no = 0;
        popup.Show("Sure?", null, () => yes++, () => no++);
        // With both callbacks given, only the positive and negative buttons show.
        Assert.Equal(new[] { false, true, true }, new[] { popup.closeButton, popup.positiveButton, popup.negativeButton }.Select(b => b.gameObject.activeSelf));
        StandIn.Run(0.4f);
        StandIn.Click(popup.positiveButton);
        StandIn.Run(0.4f);
        // The click ran only the positive callback, once, and the close left the container at (0,
        // 0, 1) with the popup object inactive.
        Assert.Equal((1, 0), (yes, no));
        Assert.Equal(new Vector3(0, 0, 1), popup.popupContainer.transform.localScale);
        Assert.False(popup.popupObject.activeSelf);

        popup.Show("One");
        StandIn.Run(0.4f);
        StandIn.Click(popup.closeButton);
        StandIn.Run(0.1f);
        // "Two" is shown 0.1 s into closing "One" and must win, so half a second later the popup
        // is still active at full scale.
        popup.Show("Two");
        StandIn.Run(0.5f);
        Assert.True(popup.popupObject.activeSelf);
        Assert.Equal(Vector3.one, popup.popupContainer.transform.localScale);

        Loading.i.StartLoading();
        Transform icon = Loading.i.LoadingIcon.transform;
        Assert.True(Loading.i.Container.activeSelf);
        StandIn.Run(0.2f);
        float angle = icon.localEulerAngles.z;
        // After 0.2 s the icon has turned; after StopLoading the container is hidden and the angle
        // no longer changes.
        Assert.NotEqual(0f, angle);
        Loading.i.StopLoading();
        StandIn.Run(0.2f);
        Assert.False(Loading.i.Container.activeSelf);
        Assert.Equal(angle, icon.localEulerAngles.z);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheDebugConsoleAnswersItsCommandsAndTheDebugLinesShowFpsAndAppId()
    {
        DebugConsole console = null;
        InputField input = null;
        TextMeshPro fps = null, appId = null;
        // Built the way a scene would hold it: the view starts inactive, and ending an edit on the
        // input runs ExecuteCommand.
        StandIn.Build(() =>
        {
            GameObject root = Obj("DebugConsole");
            GameObject view = Obj("ConsoleView", root);
            GameObject output = Obj("Output", view);
            output.AddComponent<Text>();
            input = Obj("Input", view).AddComponent<InputField>();
            view.SetActive(false);
            console = root.AddComponent<DebugConsole>();
            console.openButton = Obj("OpenButton", root).transform;
            console.consoleView = view.transform;
            console.output = output.transform;
            console.input = input.transform;
            input.onEndEdit.AddListener(_ => console.ExecuteCommand(input));
            fps = Obj("FpsText", Obj("DrawFps")).AddComponent<TextMeshPro>();
            fps.transform.parent.gameObject.AddComponent<DrawFps>();
            appId = Obj("ShowAppId").AddComponent<TextMeshPro>();
            appId.gameObject.AddComponent<ShowAppId>().text = appId;
        });
        Text output = console.output.GetComponent<Text>();

        StandIn.PressKey(KeyCode.F1);
        StandIn.RunFrames(2);
        // F1 and two frames open the view and hide the open button; the second F1 further down
        // reverses both.
        Assert.Equal((true, false), (console.consoleView.gameObject.activeSelf, console.openButton.gameObject.activeSelf));

        // Activating, setting text and deactivating fires onEndEdit, which runs the command. The
        // whole output is returned, hence the EndsWith checks.
        string Enter(string text)
        {
            input.ActivateInputField();
            input.text = text;
            input.DeactivateInputField();
            return output.text;
        }
        // help reports two commands, and an unknown command is echoed with a not-found line. Empty
        // input leaves the output unchanged, and clear resets it to the banner.
        Assert.EndsWith("> help\n2 commands found:\n- help\n- clear", Enter("help"));
        Assert.EndsWith("> foo\nCommand (foo) not found", Enter("foo"));
        Assert.Equal(output.text, Enter(""));
        Assert.Equal("\n- Debug Console - \nType 'help' to view all commands", Enter("clear"));

        StandIn.PressKey(KeyCode.F1);
        StandIn.RunFrames(2);
        Assert.Equal((false, true), (console.consoleView.gameObject.activeSelf, console.openButton.gameObject.activeSelf));

        StandIn.Run(2f);
        // At time scale 1 the line shows 16.7 ms, which is 1000/60, with speed 1.00x. One step at
        // time scale 0 turns it into "Paused".
        Assert.Equal("16.7 ms (60 fps) \n Game Speed 1.00x", fps.text);
        Time.timeScale = 0;
        StandIn.Step();
        Assert.Equal("Paused", fps.text);
        Time.timeScale = 1;

        SettingsModel.i.SetField("AppID", "test-app", 1);
        StandIn.Run(2.8f);
        // The app id line is still empty 2.8 s after the setting changes and reads "ID: test-app"
        // by 3.1 s.
        Assert.Equal("", appId.text);
        StandIn.Run(0.3f);
        Assert.Equal("ID: test-app", appId.text);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheScreenFollowsTheRound()
    {
        SettingsModel.i.SetField("Tutorial", 1, 1);
        GameControl game = Round.Start();
        GUITexture fade = game.ScreenFade.GetComponent<GUITexture>();
        ParticleSystem particles = game.ScreenFade.GetComponentInChildren<ParticleSystem>();
        // Turns off the piece's own movement so only this code sets its height, then steps one
        // frame so the fade can follow.
        void Lift(Collectable piece, float y)
        {
            piece.GetComponent<CollectableMove2>().enabled = false;
            piece.transform.position = new Vector3(piece.transform.position.x, y, 0);
            StandIn.Step();
        }
        Collectable first = Round.Piece();
        Lift(first, 4f);
        // The fade alpha rises as the piece goes up: about 0.769 at y 4 and 0.5 at y 3.3, where
        // the particles play once.
        Assert.Equal(1f - 0.6f / 2.6f, fade.color.a, 3);
        Lift(first, 3.3f);
        Assert.Equal(0.5f, fade.color.a, 3);
        Assert.Equal(1, particles.PlayCount);

        Round.CatchAndLand(0f);
        ShowPerfectHitText text = game.PerfectHitText;
        // After a catch the perfect-hit text starts fading in, with alpha under 0.97, and is above
        // it 0.1 s later.
        Assert.True(text.gameObject.activeSelf && text.Text1.alpha < 0.97f);
        StandIn.Run(0.1f);
        Assert.True(text.Text1.alpha > 0.97f);
        Collectable next = Round.Piece();
        // A new piece at y 0 disables the fade with alpha 0. The perfect text stays up for now and
        // is hidden within a second.
        Lift(next, 0f);
        Assert.False(fade.enabled);
        Assert.Equal(0f, fade.color.a);
        Assert.True(text.gameObject.activeSelf);
        StandIn.Run(1f);
        Assert.False(text.gameObject.activeSelf);

        Lift(next, 3.3f);
        // The next piece at 3.3 plays the particles a second time, so there is one play per piece.
        Assert.Equal(2, particles.PlayCount);

        Image flash = game.ScreenFlash.GetComponent<Image>();
        game.ScreenFlash.StartScreenFlash();
        Assert.True(flash.enabled);
        StandIn.RunFrames(2);
        Assert.Equal(1f, flash.canvasRenderer.GetAlpha());
        // Restarting the flash while it is at full alpha keeps it at 1; 0.1 s later the image is
        // disabled with alpha 0.
        game.ScreenFlash.StartScreenFlash();
        Assert.Equal(1f, flash.canvasRenderer.GetAlpha());
        StandIn.Run(0.1f);
        Assert.Equal((false, 0f), (flash.enabled, flash.canvasRenderer.GetAlpha()));

        ShakeCamera shake = null;
        StandIn.Build(() => { shake = Obj("Shake").AddComponent<ShakeCamera>(); shake.strength = new Vector3(0.5f, 0.5f, 0); shake.delay = 0.2f; });
        Transform cam = Camera.main.transform;
        Vector3 origin = cam.position;
        StandIn.Run(0.15f);
        // With a delay of 0.2 s the camera has not moved at 0.15 s and is displaced by 0.35 s.
        // After 1.2 s more it is back, which Unity's approximate == on Vector3 checks rather than
        // exact equality.
        Assert.Equal(origin, cam.position);
        StandIn.Run(0.2f);
        Assert.NotEqual(origin, cam.position);
        StandIn.Run(1.2f);
        Assert.True(cam.position == origin);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheSceneHelpersDoTheirPart()
    {
        MoveObject back = null, on = null;
        GameObject removed = null, front = null, hidden = null, kept = null, button = null;
        PlaySound[] sounds = null;
        SpriteRenderer sprite = null;
        // A clip 0.5 s long: RemoveAfterTime plays it at about 2 s, and the object is destroyed
        // 0.5 s after that.
        AnimationClip clip = new AnimationClip { name = "Vanish", length = 0.5f };
        GameObject effect = StandIn.NewPrefab("Poof");
        _ = AppControl.i;
        StandIn.RunFrames(2);
        StandIn.Build(() =>
        {
            Obj("EventSystem").AddComponent<EventSystem>();
            back = Obj("Back").AddComponent<MoveObject>();
            back.MoveX = 2;
            on = Obj("On").AddComponent<MoveObject>();
            on.MoveX = 2;
            on.Reverse = false;
            removed = Obj("Removed", null, 3, 1);
            removed.AddComponent<Animation>();
            RemoveAfterTime remove = removed.AddComponent<RemoveAfterTime>();
            remove.removeAfterTime = 2;
            remove.removeAnimation = clip;
            remove.removeEffect = effect.transform;
            sounds = new[] { Obj("Sound1"), Obj("Sound2") }.Select(g => g.AddComponent<PlaySound>()).ToArray();
            // Both sounds wait 0.5 s. Sound2 is deactivated at 0.2 s, so only Sound1's clip is
            // played.
            foreach (PlaySound p in sounds) { p.sound = new AudioClip(p.name); p.delay = 0.5f; }
            sprite = Obj("Sorted").AddComponent<SpriteRenderer>();
            SetSortingLayer layer = sprite.gameObject.AddComponent<SetSortingLayer>();
            layer.SortingLayer = "Front";
            layer.SortingOrder = 3;
            GameObject water = Obj("Water");
            water.AddComponent<MeshRenderer>();
            water.AddComponent<WaterShader>().DisableWaves = true;
            GameObject canvas = Obj("Canvas");
            front = Obj("Front", canvas);
            front.AddComponent<BringToFront>();
            Obj("Other", canvas);
            hidden = Obj("Hidden");
            hidden.AddComponent<DeactivateOnAwake>();
            kept = Obj("Kept");
            kept.AddComponent<DoNotDestroy>();
            button = Obj("Button", canvas);
            button.AddComponent<Button>();
            Obj("Menu", canvas).AddComponent<SelectButton>().selectedButton = button;
        });
        StandIn.Step();

        // After one step, SetSortingLayer has set the layer and order, the water has DISABLE_WAVES
        // as its only keyword, DeactivateOnAwake has hidden its object, and SelectButton has
        // selected the button.
        Assert.Equal(("Front", 3), (sprite.sortingLayerName, sprite.sortingOrder));
        Assert.Equal(new[] { "DISABLE_WAVES" }, StandIn.EnabledShaderKeywords);
        Assert.False(hidden.activeSelf);
        Assert.Same(button, EventSystem.current.currentSelectedGameObject);
        // Enabling Front again must move it to the last sibling under Canvas.
        front.SetActive(false);
        front.SetActive(true);
        Assert.Same(front.transform, front.transform.parent.GetChild(front.transform.parent.childCount - 1));

        StandIn.Run(0.2f);
        sounds[1].gameObject.SetActive(false);
        StandIn.Run(0.4f);
        Assert.Equal(new[] { sounds[0].sound }, StandIn.PlayedSounds);
        StandIn.Run(0.38f);
        // Each MoveObject covers MoveX 2 in about a second. Back, with Reverse at its default,
        // returns to 0 a second later and is at 2 again a second after that, while On, with
        // Reverse off, keeps going to 4.
        Near(new Vector3(2, 0, 1), back.transform.position);
        Near(new Vector3(2, 0, 1), on.transform.position);
        Assert.Empty(removed.GetComponent<Animation>().Played);
        StandIn.Run(1f);
        Near(new Vector3(0, 0, 1), back.transform.position);
        Near(new Vector3(4, 0, 1), on.transform.position);
        Assert.Equal(new[] { "Vanish" }, removed.GetComponent<Animation>().Played);
        StandIn.Run(0.5f);
        Assert.True(removed == null);
        // The effect prefab is cloned at the removed object's position (3, 1, 0).
        Assert.Equal(new Vector3(3, 1, 0), GameObject.Find("Poof(Clone)").transform.position);
        StandIn.Run(0.5f);
        Near(new Vector3(2, 0, 1), back.transform.position);

        StandIn.LoadScene("MainMenu");
        // Loading MainMenu destroys the built objects except the one carrying DoNotDestroy.
        Assert.True(kept != null && button == null);
        Assert.Empty(StandIn.Errors);
    }

    [Theory]
    [InlineData(1440, -4.25f)]
    [InlineData(2160, -5.32f)]
    public void TheBordersFollowTheScreensEdges(int width, float left)
    {
        SettingsModel.i.SetField("Tutorial", 1, 1);
        Round.Start();
        StandIn.SetScreen(width, 1920);
        StandIn.Run(0.1f);
        // On a screen 1920 high, the walls sit at ±4.25 for a width of 1440 and at ±5.32 for 2160,
        // with right mirroring left.
        Assert.Equal(left, GameObject.Find("WallLeft").transform.position.x, 4);
        Assert.Equal(-left, GameObject.Find("WallRight").transform.position.x, 4);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheMenuBallJumpsAgainAfterEachLanding()
    {
        _ = AppControl.i;
        StandIn.RunFrames(2);
        PlayerJump ball = Object.FindObjectOfType<PlayerJump>();
        Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
        for (int jump = 0; jump < 2; jump++)
        {
            // On each pass the ball rests at 1.45 s with scale (0.6, 0.6), and by 1.55 s it has
            // velocity 10 upward and the stretched scale (0.56, 0.64).
            StandIn.Run(1.45f);
            Assert.Equal(Vector2.zero, body.velocity);
            Assert.Equal(new Vector3(0.6f, 0.6f, 0), ball.transform.localScale);
            StandIn.Run(0.1f);
            Assert.Equal(Vector2.up * 10, body.velocity);
            Assert.Equal(new Vector3(0.56f, 0.64f, 0), ball.transform.localScale);
            body.velocity = Vector2.zero;
            // Zeroing the velocity and touching LandArea must start the wait again, or the second
            // pass would fail.
            StandIn.Collide(ball.gameObject, GameObject.FindWithTag("LandArea"), ball.transform.position);
        }
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ASpawnPathGetsItsEndControlPointsAndDirection()
    {
        SpawnPoint spawn = null;
        StandIn.Build(() =>
        {
            spawn = Obj("Spawn").AddComponent<SpawnPoint>();
            spawn.path = new[] { 0, 1, 2 }.Select(n => Obj("Node" + n, spawn.gameObject).transform).ToArray();
        });
        Waypoint control = spawn.path[1].gameObject.AddComponent<Waypoint>();
        control.positionX = 0.25f;
        control.positionY = 0.5f;
        // Equal min and max pin the spawn x at -2 and the y bound at 4, so the direction and end
        // points are exact.
        spawn.positionMin = spawn.positionMax = -2;
        spawn.yMin = spawn.yMax = 4;

        // calcPath edits and returns the same array. From x -2 within bounds -8 to 6 the spawn
        // faces right and the end node goes to (6, 4). The control node lands at local (2, 2):
        // 0.25 of the 8 across and 0.5 of the 4 up.
        Assert.Same(spawn.path, spawn.calcPath(-8, 6));
        Assert.Equal(SpawnPoint.DIRECTION_RIGHT, spawn.direction);
        Assert.Equal(new Vector3(6, 4, 0), spawn.path[2].position);
        Assert.Equal(new Vector3(2, 2, 0), spawn.path[1].localPosition);

        spawn.positionMin = spawn.positionMax = 2;
        spawn.calcPath(-8, 6);
        // At x 2 the spawn faces left, and the end goes to the left bound -8.
        Assert.Equal(SpawnPoint.DIRECTION_LEFT, spawn.direction);
        Assert.Equal(new Vector3(-8, 4, 0), spawn.path[2].position);

        Transform[] shortPath = { spawn.path[0], spawn.path[1] };
        spawn.path = shortPath;
        // With only two nodes, calcPath logs the path error and returns the array it was given.
        Assert.Same(shortPath, spawn.calcPath(-8, 6));
        Assert.Equal(new Vector3(2, 0, 0), spawn.transform.position);
        Assert.Contains("Path must have at least 3 Waypoints (start, control[], end)", StandIn.LoggedErrors);
    }
}
