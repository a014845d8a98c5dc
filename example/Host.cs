/*
 * Drives the game without a screen, for a text console. The constructor resets the engine, seeds
 * Unity's random generator, registers the scene builders and loads scene 0. Boot then steps frames
 * at 60 a second until the game scene is up. Run turns one command into a call on the scene's
 * objects, followed by one more frame. Show rebuilds the whole screen as text by searching the
 * scene for its components each time, so it keeps no view of its own. The only shared state is
 * soundsShown, which lets each Show list just the sounds played since the one before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: registers the scenes, starts at scene 0 and plays frames as commands come.
/// Each command that acts runs one frame after it, so that its effect can be seen.
/// </summary>
public class Host
{
    /// <summary>
    /// One frame at 60 frames a second, so Boot's cap of 600 frames is 10 seconds of game time.
    /// </summary>
    const float Frame = 1f / 60;
    /// <summary>
    /// Indexed by Engine.CurrentScene, in the order Scenes.Register fills Engine.Scenes.
    /// </summary>
    static readonly string[] SceneNames = { "splash", "loading", "game", "daily bonus" };
    /// <summary>
    /// Static, so the constructor zeroes it and each new Host starts a fresh sound log.
    /// </summary>
    static int soundsShown;

    /// <summary>
    /// The order matters: the engine is cleared before the builders are registered, and scene 0 can
    /// load only once its builder is in place. The seed makes the random choices repeat from run to
    /// run.
    /// </summary>
    public Host(int seed = 1)
    {
        Engine.Reset();
        soundsShown = 0;
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        Engine.LoadScene(0);
    }

    /// <summary>
    /// Plays the splash and the loading screen until the game scene is up; returns each screen as
    /// it comes up and the loading bar as it fills.
    /// </summary>
    public string Boot()
    {
        // The splash is shown once, before any frame runs.
        var screens = new StringBuilder(Show());
        string fill = null;
        // Stops as soon as scene 2 is current, or after 600 frames whatever the scene.
        for (int i = 0; i < 600 && Engine.CurrentScene != 2; i++)
        {
            Engine.Step(Frame);
            // Only the loading scene is reported; splash frames pass silently.
            if (Engine.CurrentScene != 1) continue;
            var now = Fill(UnityEngine.Object.FindObjectOfType<Slider>());
            // The first loading frame adds the full screen. After that only the bar's line is
            // added, and only when its whole percent changes, so a bar moving from 0.451 to 0.459
            // adds nothing.
            if (fill == null) screens.Append("\n" + Show());
            else if (now != fill) screens.Append("\n" + now);
            fill = now;
        }
        // One more frame, so the game scene has run a frame before it is shown.
        Engine.Step(Frame);
        return screens + "\n" + Show();
    }

    /// <summary>
    /// Truncates rather than rounds: 0.999 reads 99%.
    /// </summary>
    static string Fill(Slider bar) => "loading bar " + (int)(bar.value * 100) + "%";

    /// <summary>Runs one command line; returns what it shows, if anything.</summary>
    public string Run(string line)
    {
        // Splits into at most two parts, the command and the rest, so a name with a space, such as
        // Main Camera, stays whole in arg.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and runs no frame.
        if (words.Length == 0) return "";
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                // Uses the invariant culture, so 2.5 parses with a dot. wait runs its own time and
                // returns before the extra frame below.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) return "wait takes seconds, such as: wait 2";
                Engine.Run(seconds);
                return "";
            case "click":
                // Several objects may share a name. The last one in Find's order that passes
                // Clickable is taken, and Show likewise keeps the last clickable button of each
                // name. onClick is invoked directly, with no pointer events.
                var button = Find(arg).Select(g => g.GetComponent<Button>()).LastOrDefault(Clickable);
                if (button == null) return "there is no " + arg + " to click";
                button.onClick.Invoke();
                break;
            case "press":
            case "release":
                // Collects every active, enabled behaviour on every object of that name. A press
                // calls all their pointer-down handlers and a release all their pointer-up
                // handlers, each through its own Engine.Guard call.
                var handlers = Find(arg).SelectMany(g => g.GetComponents<Behaviour>()).Where(b => b.isActiveAndEnabled).ToArray();
                if (words[0] == "press" && handlers.OfType<IPointerDownHandler>().Any())
                    handlers.OfType<IPointerDownHandler>().ToList().ForEach(h => Engine.Guard(() => h.OnPointerDown(new PointerEventData())));
                else if (words[0] == "release" && handlers.OfType<IPointerUpHandler>().Any())
                    handlers.OfType<IPointerUpHandler>().ToList().ForEach(h => Engine.Guard(() => h.OnPointerUp(new PointerEventData())));
                else return "there is no " + arg + " to " + words[0];
                break;
            case "swipe":
                // Checked before the touch layer is looked up.
                if (arg != "up" && arg != "down") return "swipe up or swipe down";
                var touch = UnityEngine.Object.FindObjectOfType<TouchControls>();
                if (touch == null || !touch.isActiveAndEnabled) return "the touch layer is off";
                // Both ends of the swipe arrive in the same frame. From y 500 to 800 the move is
                // +300, past the default swipeThreshold of 50, so TouchControls sets swipeUp; to
                // 200 it is -300 and sets swipeDown.
                Engine.Guard(() => touch.OnPointerDown(new PointerEventData { position = new Vector2(500, 500) }));
                Engine.Guard(() => touch.OnPointerUp(new PointerEventData { position = new Vector2(500, arg == "up" ? 800 : 200) }));
                break;
            case "key":
                if (arg != "space") return "the only key is: key space";
                Engine.PressKey(KeyCode.Space);
                break;
            case "show":
                return Show();
            default:
                return "unknown command: " + words[0] + " (wait S, click NAME, press NAME, release NAME, swipe up, swipe down, key space, show)";
        }
        // Only commands that break out of the switch reach this frame; wait, show and every error
        // return first.
        Engine.Step(Frame);
        return "";
    }

    /// <summary>
    /// Matches the GameObject name exactly, case included.
    /// </summary>
    static IEnumerable<GameObject> Find(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name);

    // Where a player could click it: shown, enabled, interactable and not under the fader,
    // unless it lies on a dialog over the fader.
    static bool Clickable(Button b)
    {
        // Null covers objects that have no Button at all.
        if (b == null || !b.isActiveAndEnabled || !b.interactable) return false;
        var image = b.GetComponent<Image>();
        // A button whose Image is switched off counts as hidden, as the daily bonus Collect button
        // is when built.
        if (image != null && !image.enabled) return false;
        // In Unity, GameObject.Find returns active objects only, so this finds the fader only
        // while it is up. Then only buttons under a Dialog-tagged ancestor stay clickable.
        var fader = GameObject.Find("Canvas/Fader");
        return fader == null || Dialog(b.transform) != null;
    }

    /// <summary>
    /// Walks up the parents and returns null once it passes the root.
    /// </summary>
    static GameObject Dialog(Transform t) => t == null ? null : t.CompareTag("Dialog") ? t.gameObject : Dialog(t.parent);

    /// <summary>
    /// Includes the object's own text and skips disabled or empty texts.
    /// </summary>
    static string Text(GameObject g) =>
        string.Join(" ", g.GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.enabled && t.text != "").Select(t => t.text));

    /// <summary>
    /// A button without text shows just its name, such as PauseButton; one with text shows
    /// TapToPlay [TAP TO PLAY].
    /// </summary>
    static string Label(Button b) => b.name + (Text(b.gameObject) is var t && t != "" ? " [" + t + "]" : "");

    /// <summary>
    /// One decimal with a dot in any culture: 3.14159 gives 3.1.
    /// </summary>
    static string F(float value) => value.ToString("0.0", CultureInfo.InvariantCulture);

    /// <summary>The screen as text.</summary>
    public static string Show()
    {
        var s = new StringBuilder("scene " + Engine.CurrentScene + ": " + SceneNames[Engine.CurrentScene]);
        // CountDown sets the time scale back to 1 when it ends.
        if (Time.timeScale == 0) s.Append(" (time stopped)");
        s.AppendLine();
        var gm = UnityEngine.Object.FindObjectOfType<GameManager>();
        var bar = UnityEngine.Object.FindObjectOfType<Slider>();
        // The bar line appears only on the loading scene.
        if (Engine.CurrentScene == 1 && bar != null) s.AppendLine(Fill(bar));
        // Only the game scene is built with a GameManager, so this block is skipped on the other
        // three.
        if (gm != null)
        {
            var player = gm.player;
            var health = UnityEngine.Object.FindObjectOfType<HealthManager>();
            // Hearts are listed only while the first heart's Image is enabled.
            s.AppendLine("score " + UnityEngine.Object.FindObjectOfType<ScoreManager>().scoreText.text + "  best " + PlayerPrefsManager.GetHighscore()
                + "  coins " + PlayerPrefsManager.GetMoney() + (health.lives[0].GetComponent<Image>().enabled ? "  hearts " + health.currentHealth + "/" + health.maxHealth : ""));
            // The first match wins, in this order: down, sliding, jumping, running, standing.
            string state = gm.isDead ? "down" : player.isSliding ? "sliding" : player.isJumping ? "jumping" : gm.isPlaying ? "running" : "standing";
            s.AppendLine("player at x " + F(player.transform.position.x) + ", speed " + player.currentMoveSpeed.ToString("0.00", CultureInfo.InvariantCulture) + ", " + state + ", skin " + gm.playerAC.runtimeAnimatorController?.name
                + " at size " + gm.playerVisual.localScale.x.ToString("0.###", CultureInfo.InvariantCulture)
                + (gm.playerInvulnerable ? ", shield on" : ""));
            // Lists hazards and shields from one unit behind the player onward, nearest first,
            // each with its distance. With the player at x 2.0 and a Hole at 14.3, it reads Hole
            // (jump) in 12.3.
            var ahead = UnityEngine.Object.FindObjectsOfType<Hazard>().Select(h => (h.transform.position.x, h.name.Replace("(Clone)", "") + (h.jumpToAvoid ? " (jump)" : " (slide)")))
                .Concat(UnityEngine.Object.FindObjectsOfType<Pickup>().Select(p => (p.transform.position.x, "Shield")))
                .Where(a => a.x > player.transform.position.x - 1).OrderBy(a => a.x).Select(a => a.Item2 + " in " + F(a.x - player.transform.position.x));
            s.AppendLine("ahead: " + string.Join(", ", ahead));
            // Only active pop-ups are listed, each with its slider in whole percent. A pop-up
            // reads angry when its sprite's name starts with Angry; a missing sprite counts as not
            // angry.
            var popUps = gm.popUps.Where(p => p.activeInHierarchy).Select(p => p.name + " " + (int)(p.GetComponentInChildren<Slider>().value * 100) + "%"
                + (p.GetComponent<Image>().sprite?.name.StartsWith("Angry") == true ? " angry" : ""));
            s.AppendLine("pop-ups: " + string.Join(", ", popUps));
            var finger = GameObject.Find("Canvas/SwipeFinger");
            // The direction is up only when the finger Animator's last trigger was swipeUp.
            if (finger != null) s.AppendLine("hint: swipe " + (finger.GetComponent<Animator>().LastTrigger == "swipeUp" ? "up" : "down"));
            if (GameObject.Find("Canvas/HoldFinger") != null) s.AppendLine("hint: hold the pop-up");
            var camera = Camera.main;
            // Half the view width in world units: size 3 at an aspect of 16/9 gives about 5.33.
            var halfWidth = camera.orthographicSize * camera.aspect;
            var scenery = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.GetComponent<ObjectSlider>() != null || t.GetComponent<StaticObjectSlider>() != null || t.GetComponent<FarElement>() != null)
                .Where(t => Math.Abs(t.position.x - camera.transform.position.x) < halfWidth + (t.GetComponent<BoxCollider2D>()?.size.x ?? 0) * t.localScale.x / 2)
                .OrderBy(t => t.tag).ThenBy(t => t.position.x)
                .Select(t => t.name.Replace("(Clone)", "") + " at " + F(t.position.x) + (t.GetComponent<FarElement>() != null ? " tinted " + t.GetComponent<SpriteRenderer>().color : ""));
            s.AppendLine("scenery: " + string.Join(", ", scenery));
        }
        foreach (var dialog in GameObject.FindGameObjectsWithTag("Dialog"))
        {
            // Enabled sprites are grouped by name, so four lit stars print as Star x4.
            var sprites = dialog.GetComponentsInChildren<Image>().Where(i => i.enabled && i.sprite != null).GroupBy(i => i.sprite.name)
                .Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""));
            s.AppendLine(("dialog " + dialog.name + ": " + Text(dialog)).TrimEnd() + (sprites.Any() ? " [" + string.Join(" ", sprites) + "]" : ""));
        }
        var count = GameObject.Find("Canvas/CountDown/CountDownText")?.GetComponent<TextMeshProUGUI>();
        // CountDown enables this text only while it counts.
        if (count != null && count.enabled) s.AppendLine("count " + count.text);
        // Buttons sharing a name collapse to the last clickable one, the same one click picks.
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(Clickable).GroupBy(b => b.name).Select(g => g.Last())
            .Select(Label);
        s.AppendLine("buttons: " + string.Join(", ", buttons));
        // Lists buttons that are off or not interactable but still visible. One whose Image is
        // disabled counts as hidden and is left out; one with no Image counts as visible.
        var disabled = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => (!b.enabled || !b.interactable) && b.GetComponent<Image>()?.enabled != false)
            .Select(Label);
        if (disabled.Any()) s.AppendLine("disabled buttons: " + string.Join(", ", disabled));
        // Only the sounds since the previous Show are listed, after which soundsShown moves to the
        // end of the list.
        s.AppendLine("sounds: " + string.Join(", ", Engine.Sounds.Skip(soundsShown).Select(n => n?.Replace("(Clone)", ""))));
        soundsShown = Engine.Sounds.Count;
        var music = UnityEngine.Object.FindObjectOfType<MusicPlayer>();
        // Reports off when there is no MusicPlayer as well as when its source is silent.
        s.Append("music: " + (music != null && music.GetComponent<AudioSource>().isPlaying ? "playing" : "off"));
        return s.ToString();
    }
}
