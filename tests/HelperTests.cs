using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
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

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    [Fact]
    public void ThePopupShowsClosesAndCallsBackOnceAndTheLoaderSpins()
    {
        Popup popup = Popup.i;
        popup.Show("Hello");
        Assert.Same(popup, Popup.i);
        Assert.Single(Object.FindObjectsOfType<Popup>());
        Assert.Equal("Hello", popup.popupText.text);
        Assert.Equal(new[] { true, false, false }, new[] { popup.closeButton, popup.positiveButton, popup.negativeButton }.Select(b => b.gameObject.activeSelf));
        StandIn.Run(0.4f);
        Assert.Equal(Vector3.one, popup.popupContainer.transform.localScale);

        int yes = 0, no = 0;
        popup.Show("Sure?", null, () => yes++, () => no++);
        Assert.Equal(new[] { false, true, true }, new[] { popup.closeButton, popup.positiveButton, popup.negativeButton }.Select(b => b.gameObject.activeSelf));
        StandIn.Run(0.4f);
        StandIn.Click(popup.positiveButton);
        StandIn.Run(0.4f);
        Assert.Equal((1, 0), (yes, no));
        Assert.Equal(new Vector3(0, 0, 1), popup.popupContainer.transform.localScale);
        Assert.False(popup.popupObject.activeSelf);

        popup.Show("One");
        StandIn.Run(0.4f);
        StandIn.Click(popup.closeButton);
        StandIn.Run(0.1f);
        popup.Show("Two");
        StandIn.Run(0.5f);
        Assert.True(popup.popupObject.activeSelf);
        Assert.Equal(Vector3.one, popup.popupContainer.transform.localScale);

        Loading.i.StartLoading();
        Transform icon = Loading.i.LoadingIcon.transform;
        Assert.True(Loading.i.Container.activeSelf);
        StandIn.Run(0.2f);
        float angle = icon.localEulerAngles.z;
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
        Assert.True(console.consoleView.gameObject.activeSelf);
        Assert.False(console.openButton.gameObject.activeSelf);

        string Enter(string text)
        {
            input.ActivateInputField();
            input.text = text;
            input.DeactivateInputField();
            return output.text;
        }
        Assert.EndsWith("> help\n2 commands found:\n- help\n- clear", Enter("help"));
        Assert.EndsWith("> foo\nCommand (foo) not found", Enter("foo"));
        string before = output.text;
        Assert.Equal(before, Enter(""));
        Assert.Equal("\n- Debug Console - \nType 'help' to view all commands", Enter("clear"));
        Assert.Equal("", input.text);

        StandIn.PressKey(KeyCode.F1);
        StandIn.RunFrames(2);
        Assert.False(console.consoleView.gameObject.activeSelf);
        Assert.True(console.openButton.gameObject.activeSelf);

        StandIn.Run(2f);
        Assert.Equal("16.7 ms (60 fps) \n Game Speed 1.00x", fps.text);
        Time.timeScale = 0;
        StandIn.Step();
        Assert.Equal("Paused", fps.text);
        Time.timeScale = 1;

        SettingsModel.i.SetField("AppID", "test-app", 1);
        StandIn.Run(2.8f);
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
        Collectable piece = Round.Piece();
        piece.GetComponent<CollectableMove2>().enabled = false;
        foreach (float y in new[] { 3.3f, 4f })
        {
            piece.transform.position = new Vector3(piece.transform.position.x, y, 0);
            StandIn.Step();
        }
        Assert.Equal(1f - 0.6f / 2.6f, fade.color.a, 3);
        Assert.Equal(1, particles.PlayCount);
        piece.transform.position = new Vector3(piece.transform.position.x, 3.3f, 0);
        StandIn.Step();
        Assert.Equal(0.5f, fade.color.a, 3);
        Assert.True(fade.enabled);

        Round.CatchAndLand(0f);
        ShowPerfectHitText text = game.PerfectHitText;
        Assert.True(text.gameObject.activeSelf && text.Text1.alpha < 0.97f);
        StandIn.Run(0.1f);
        Assert.True(text.Text1.alpha > 0.97f);
        Collectable next = Round.Piece();
        next.GetComponent<CollectableMove2>().enabled = false;
        Assert.False(fade.enabled);
        Assert.Equal(0f, fade.color.a);
        Assert.True(text.gameObject.activeSelf);
        StandIn.Run(1f);
        Assert.False(text.gameObject.activeSelf);

        next.transform.position = new Vector3(next.transform.position.x, 3.3f, 0);
        StandIn.Step();
        Assert.Equal(2, particles.PlayCount);

        Image flash = game.ScreenFlash.GetComponent<Image>();
        game.ScreenFlash.StartScreenFlash();
        Assert.True(flash.enabled);
        StandIn.RunFrames(2);
        Assert.Equal(1f, flash.canvasRenderer.GetAlpha());
        game.ScreenFlash.StartScreenFlash();
        Assert.Equal(1f, flash.canvasRenderer.GetAlpha());
        StandIn.Run(0.1f);
        Assert.False(flash.enabled);
        Assert.Equal(0f, flash.canvasRenderer.GetAlpha());

        ShakeCamera shake = null;
        StandIn.Build(() => { shake = Obj("Shake").AddComponent<ShakeCamera>(); shake.strength = new Vector3(0.5f, 0.5f, 0); shake.delay = 0.2f; });
        Transform cam = Camera.main.transform;
        Vector3 origin = cam.position;
        StandIn.Run(0.15f);
        Assert.Equal(origin, cam.position);
        StandIn.Run(0.2f);
        Assert.NotEqual(origin, cam.position);
        StandIn.Run(1.2f);
        Assert.True(cam.position == origin);
        Assert.Empty(StandIn.Errors);
    }
}
