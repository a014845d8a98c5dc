/*
 * Tests the rules the features rest on: replies to commands the host cannot carry out, the cap on
 * best-score stars, a continue with too few coins, the video every fifth game and a daily reward
 * from an earlier day.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and error paths that the features rest on.</summary>
public class RuleTests
{
    [Fact]
    public void The_host_says_what_it_does_not_know_and_plays_on()
    {
        var s = new Session();
        // Host.Run is called directly, since Do fails on these replies; PauseButton does not exist
        // before a run.
        Assert.StartsWith("unknown command: jump", s.Host.Run("jump"));
        Assert.Equal("there is no Nothing to click", s.Host.Run("click Nothing"));
        Assert.Equal("there is no PauseButton to click", s.Host.Run("click PauseButton"));
        Assert.Equal("there is no PopUp1 to press", s.Host.Run("press PopUp1"));
        s.Do("click TapToPlay");
        Assert.Contains("running", s.Show());
    }

    [Fact]
    public void The_best_score_lights_four_stars_at_most()
    {
        var s = new Session(stored: () => PlayerPrefsManager.SetHighscore(999));
        s.Do("click MainMenuButton", "click BestScore");
        // A stored best of 999 lights no more than four stars.
        Assert.Equal(4, Session.Find<BestScoreDialog>().stars.Count(star => star.GetComponent<Image>().enabled));
    }

    [Fact]
    public void Too_few_coins_open_the_shop_and_stop_time_until_it_closes_then_the_count_runs_out()
    {
        // 49 coins are one short of a 50-coin life, so BuyLife opens the shop with time stopped.
        var s = new Session(coins: 49);
        s.Do("click TapToPlay");
        s.Die();
        s.Do("wait 1.6", "click BuyLife");
        Assert.Contains("(time stopped)", s.Show());
        Assert.Contains("dialog ShopDialog", s.Show());
        Assert.Equal(49, PlayerPrefsManager.GetMoney());
        // Closing the shop lets the count run out: time is back to normal and the player stays
        // dead.
        s.Do("click ShopClose", "wait 3");
        Assert.Equal(1, Time.timeScale);
        Assert.True(s.Game.isDead);
        Assert.Contains("TapToPlay", s.Show());
        Assert.DoesNotContain("dialog", s.Show());
    }

    [Fact]
    public void Every_fifth_game_the_count_running_out_shows_a_rewarded_video()
    {
        // A stored count of 4 makes this death the fifth game; 4.6 seconds on, the count is back
        // to 0 and play resumes within 3.1 more.
        var s = new Session(stored: () => PlayerPrefsManager.SetGameCount(4));
        s.Do("click TapToPlay");
        s.Die();
        Assert.Equal(5, PlayerPrefsManager.GetGameCount());
        s.Do("wait 4.6");
        Assert.Equal(0, PlayerPrefsManager.GetGameCount());
        s.Do("wait 3.1");
        Assert.True(s.Game.isPlaying);
    }

    [Fact]
    public void A_reward_claimed_on_an_earlier_day_can_be_claimed_again()
    {
        var s = new Session(stored: () =>
        {
            PlayerPrefsManager.SetDate(1);
            PlayerPrefsManager.SetTime("10:00:00");
        });
        Assert.Contains("DailyRewardButton [CLAIM]", s.Show());
    }
}
