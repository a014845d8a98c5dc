using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A player at the example host: sends its commands and reads the game's objects.
/// </summary>
public class Session
{
    public readonly Host Host = new Host();
    public readonly List<string> Log = new List<string>();

    /// <summary>A new device booted to the game scene, with what it has stored set first.</summary>
    public Session(bool tutorialDone = true, int coins = 0, bool boot = true, System.Action stored = null)
    {
        Engine.Log = Log.Add;
        if (tutorialDone) PlayerPrefsManager.SetTutorial("true");
        PlayerPrefsManager.SetMoney(coins);
        stored?.Invoke();
        if (boot) Host.Boot();
    }

    /// <summary>Runs the commands; each must be understood and find what it names.</summary>
    public string Do(params string[] commands)
    {
        string output = "";
        foreach (var command in commands)
        {
            output = Host.Run(command);
            Assert.DoesNotMatch("^(there is no|unknown|the touch layer is off)", output);
        }
        return output;
    }

    public string Show() => Host.Run("show");

    public static T Find<T>() => Object.FindObjectOfType<T>();
    public static GameObject Named(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    public GameManager Game => Find<GameManager>();
    public PlayerController Player => Game.player;
    public float X => Player.transform.position.x;
    public IEnumerable<string> Errors => Log.Where(l => l.StartsWith("Error"));

    public Hazard NextHazard() => Object.FindObjectsOfType<Hazard>().Where(h => h.transform.position.x > X - 0.2f)
        .OrderBy(h => h.transform.position.x).FirstOrDefault();

    /// <summary>Plays on without avoiding anything until the player is dead.</summary>
    public void Die() => Assert.True(Play(30, avoid: false, until: () => Game.isDead));

    /// <summary>
    /// Plays on for the given seconds, or until the condition holds; with avoid set, jumps or
    /// slides each hazard as it comes within 2 units.
    /// </summary>
    public bool Play(float seconds, bool avoid = true, System.Func<bool> until = null)
    {
        Hazard handled = null;
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            if (until != null && until()) return true;
            var next = NextHazard();
            var tutorial = Game.tutorialTrigger.GetComponent<Tutorial>();
            bool waiting = tutorial.waitingForJump || tutorial.waitingForDuck;
            if (avoid && next != null && (waiting || Game.isPlaying && next != handled && next.transform.position.x - X < 2))
            {
                handled = next;
                Do(next.jumpToAvoid ? "swipe up" : "swipe down");
            }
            else Host.Run("wait 0.0167");
        }
        return until != null && until();
    }
}
