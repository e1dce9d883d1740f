using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's hand in a round: it presses the buttons and delivers the contacts that physics would
/// (the ball reaching a piece, the landing, a piece reaching the top border).
/// </summary>
public static class Round
{
    /// <summary>Frames the host waits at most for anything in a round (one minute).</summary>
    public const int MaxFrames = 3600;

    public static GameControl Game => Object.FindObjectOfType<GameControl>();
    public static Player Ball => Object.FindObjectOfType<Player>();
    static GameObject Tagged(string tag) => GameObject.FindWithTag(tag);

    static bool StepUntil(System.Func<bool> done)
    {
        for (int n = 0; n < MaxFrames; n++) { if (done()) return true; StandIn.Step(); }
        return done();
    }

    public static bool Click(string button)
    {
        return StandIn.Click(GameObject.Find(button).GetComponent<Button>());
    }

    /// <summary>Boots the game, opens the main menu and clicks Play; on a first start it pages
    /// through the tutorial and clicks its Start button (and the move tutorial's when Move is
    /// first unlocked). Returns when the level runs.</summary>
    public static GameControl Start()
    {
        AppControl app = AppControl.i;
        StepUntil(() => SceneManager.GetActiveScene().name == "MainMenu");
        StandIn.Run(0.5f);
        if (SceneManager.GetActiveScene().name == "TutorialMove")
        {
            Click("Start");
            StepUntil(() => SceneManager.GetActiveScene().name == "MainMenu");
            StandIn.Run(0.5f);
        }
        Click("Play");
        StepUntil(() => SceneManager.GetActiveScene().name != "MainMenu");
        if (SceneManager.GetActiveScene().name == "Tutorial")
        {
            StandIn.Run(1f);
            for (int page = 0; page < 20 && GameObject.Find("Start") == null; page++) { Click("Next"); StandIn.Run(1.1f); }
            Click("Start");
        }
        StepUntil(() => Game != null && Ball != null);
        return Game;
    }

    /// <summary>The piece now swinging in (not yet caught), once its movement started.</summary>
    public static Collectable Piece()
    {
        StepUntil(() => Current() != null);
        return Current();
    }

    static Collectable Current()
    {
        return Object.FindObjectsOfType<Collectable>().FirstOrDefault(c => !c.IsPickedUp && c.transform.parent.position.x > -29f);
    }

    /// <summary>Jumps (Fire1) and lets the ball reach the current piece so that the piece's centre
    /// is offset from the contact by x and y (0.3 upwards: a hit from below).</summary>
    public static Collectable Catch(float x, float y = 0.3f)
    {
        Collectable piece = Piece();
        StandIn.Press("Fire1");
        StandIn.Step();
        StandIn.Collide(Ball.gameObject, piece.gameObject, (Vector2)piece.transform.position - new Vector2(x, y));
        StandIn.Run(0.2f);
        return piece;
    }

    /// <summary>The ball falls back onto the land area: it stops there and touches it.</summary>
    public static void Land()
    {
        Player ball = Ball;
        Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
        GameObject land = Tagged("LandArea");
        body.velocity = new Vector2(body.velocity.x, 0);
        ball.transform.position = new Vector3(ball.transform.position.x, land.transform.position.y + 1f, 0);
        StandIn.Collide(ball.gameObject, land, ball.transform.position - new Vector3(0, 0.5f, 0));
        StandIn.Step();
    }

    public static void CatchAndLand(float x)
    {
        Catch(x);
        Land();
    }

    /// <summary>The current piece rises uncaught until it reaches the top border, which it touches.</summary>
    public static void Miss()
    {
        Collectable piece = Piece();
        GameObject top = Tagged("TopBorder");
        StepUntil(() => piece == null || piece.transform.position.y >= top.transform.position.y);
        if (piece != null) StandIn.Trigger(piece.gameObject, top);
    }

    /// <summary>Steps until the main menu is open again (the round's end).</summary>
    public static bool BackInMainMenu()
    {
        return StepUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && Game == null);
    }

    /// <summary>A whole round: a catch at each offset, then a miss, until the main menu shows.</summary>
    public static float Play(float[] offsets)
    {
        GameControl game = Start();
        foreach (float x in offsets) CatchAndLand(x);
        float score = game.score;
        Miss();
        BackInMainMenu();
        return score;
    }
}
