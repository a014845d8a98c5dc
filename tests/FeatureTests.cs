/*
 * Plays each feature of the game through the example host and checks the result. Every test builds
 * a Session, which sets any stored values and then boots to the game scene. The test sends host
 * commands such as click, wait, key, swipe, press and release through Do, and advances frames with
 * Play or Die. It then reads both the text of Show and the live objects found through Session.Find
 * and Session.Named. The tests share static state (PlayerPrefsManager values, Time.timeScale,
 * Application.platform, UnityPurchasing.PaysForTests) and run one at a time under Session's
 * assembly attribute.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each feature of the game, played through the example host.</summary>
public class FeatureTests
{
    [Fact]
    public void Boot_goes_from_splash_through_the_loading_bar_to_tap_to_play()
    {
        // boot: false keeps the constructor from booting, so this call's return, every screen
        // printed during boot, can be searched.
        var screens = new Session(boot: false).Host.Boot();
        // [\s\S]* crosses line breaks, so the pattern only requires scenes 0, 1 and 2 in that
        // order, with the TAP TO PLAY button somewhere after the game scene.
        Assert.Matches(@"^scene 0: splash\n[\s\S]*\nscene 1: loading\n[\s\S]*\nscene 2: game\n[\s\S]*TapToPlay \[TAP TO PLAY\]", screens);
        var fill = Regex.Matches(screens, @"loading bar (\d+)%").Select(m => int.Parse(m.Groups[1].Value)).ToList();
        Assert.True(fill.Count > 3);
        // Comparing against the sorted copy proves the readings never fall: 10, 25, 25, 100
        // passes, while 10, 40, 30, 100 fails at the third reading.
        Assert.Equal(fill.OrderBy(v => v), fill);
        Assert.Equal(100, fill.Last());
    }

    [Fact]
    public void Tapping_to_play_starts_the_run_and_swaps_the_buttons()
    {
        var s = new Session();
        s.Do("click TapToPlay", "wait 0.5");
        var show = s.Show();
        Assert.Contains("running", show);
        Assert.Contains("hearts 5/5", show);
        // The trailing line break makes PauseButton the only button listed, so TapToPlay must be
        // gone.
        Assert.Contains("buttons: PauseButton\n", show);
        Assert.False(Session.Named("GameLogo").GetComponent<Image>().enabled);
        Assert.True(s.Game.scoreText.enabled);
        // Half a second of running must carry the player past x 2.
        Assert.True(s.X > 2);
    }

    [Fact]
    public void Score_rises_takes_a_bonus_and_the_best_lights_its_stars()
    {
        // The best of 250 is stored before boot, so the game starts with it.
        var s = new Session(stored: () => PlayerPrefsManager.SetHighscore(250));
        s.Do("click TapToPlay", "wait 1");
        var score = Session.Find<ScoreManager>();
        Assert.InRange(score.score, 9, 12);
        // A 300 pickup lifts the score above the stored 250, so one short wait later the stored
        // best must follow the score, compared as a whole number.
        score.Pickup(300);
        s.Do("wait 0.1");
        Assert.Equal((int)score.score, PlayerPrefsManager.GetHighscore());
        // Without avoiding, the run must end within five seconds; the next Play then waits for the
        // end-of-run menu button.
        Assert.True(s.Play(5, avoid: false, until: () => s.Game.isDead));
        s.Play(5, until: () => s.Show().Contains("MainMenuButton"));
        s.Do("click MainMenuButton", "click BestScore");
        // The dialog must show the stored best, which the pickup raised, with three stars lit.
        Assert.Contains("dialog BestScoreDialog: " + PlayerPrefsManager.GetHighscore() + " [Star x3]\n", s.Show());
    }

    [Fact]
    public void Controls_jump_drop_a_swipe_in_the_air_slide_and_speed_up()
    {
        var s = new Session();
        // key space starts a jump, and the 0.1 wait lets it show as jumping.
        s.Do("click TapToPlay", "key space", "wait 0.1");
        Assert.Contains("jumping", s.Show());
        s.Do("swipe up");
        // A swipe up while already in the air must leave the swipe flag cleared.
        Assert.False(s.Player.touchControls.swipeUp);
        // Play returns true only if the player lands within 1.2 seconds.
        Assert.True(s.Play(1.2f, avoid: false, until: () => !s.Player.isJumping));
        s.Do("swipe down");
        Assert.Contains("sliding", s.Show());
        // Together with the next check, this bounds the slide: the player is still sliding 0.8
        // seconds after the swipe and has stopped by 0.95.
        s.Do("wait 0.8");
        Assert.True(s.Player.isSliding);
        s.Do("wait 0.15");
        Assert.False(s.Player.isSliding);
        // After the slide, the current speed must be above the base moveSpeed.
        Assert.True(s.Player.currentMoveSpeed > s.Player.moveSpeed);
    }

    [Fact]
    public void Hazards_are_survived_by_the_right_move_recycled_and_kill_otherwise()
    {
        var s = new Session();
        s.Do("click TapToPlay");
        // Play returns false here when the run survives all nine seconds of avoiding.
        Assert.False(s.Play(9, until: () => s.Game.isDead));
        var camera = Camera.main;
        // orthographicSize times aspect is half the view width, so, taking the player's x as the
        // view's centre, the bound lies one unit past the left edge. With size 5, aspect 1.6 and
        // the player at x 40, no hazard may sit left of x 31.
        Assert.DoesNotContain(Object.FindObjectsOfType<Hazard>(), h => h.transform.position.x < s.X - camera.orthographicSize * camera.aspect - 1);
        s.Die();
        var killer = s.Game.killerHazard.GetComponent<Hazard>();
        // The player's last animator trigger must match the kind of the killing hazard: fallDown
        // is checked first, then bump, and slip covers the rest.
        Assert.Equal(killer.fallDown ? "fallDown" : killer.bump ? "bump" : "slip", s.Game.playerAC.LastTrigger);
        Assert.Equal(1, PlayerPrefsManager.GetGameCount());
        // The continue dialog must appear between 1.4 and 1.6 seconds after death.
        s.Do("wait 1.4");
        Assert.DoesNotContain("ContinueDialog", s.Show());
        s.Do("wait 0.2");
        Assert.Contains("dialog ContinueDialog", s.Show());
    }

    [Fact]
    public void A_shield_lights_the_glow_and_absorbs_the_next_hit()
    {
        var s = new Session();
        s.Do("click TapToPlay");
        // Plays with avoidance for up to 40 seconds until a shield makes the player invulnerable.
        Assert.True(s.Play(40, until: () => s.Game.playerInvulnerable));
        var glow = s.Player.transform.Find("Glow").GetComponent<SpriteRenderer>();
        Assert.True(glow.enabled);
        // Without avoiding, the next hit must end the shield, and its glow with it, within ten
        // seconds.
        Assert.True(s.Play(10, avoid: false, until: () => !s.Game.playerInvulnerable));
        Assert.False(glow.enabled);
        // Half a second later, the absorbed hit must not have killed the player.
        s.Do("wait 0.5");
        Assert.False(s.Game.isDead);
        Assert.Contains("running", s.Show());
    }

    [Fact]
    public void A_held_pop_up_gives_a_coin_and_one_left_alone_takes_a_heart()
    {
        var s = new Session();
        s.Do("click TapToPlay");
        Assert.True(s.Play(11, until: () => s.Game.popUps.Any(p => p.activeSelf)));
        var popUp = s.Game.popUps.First(p => p.activeSelf);
        // Holding the pop-up for 2.1 seconds and then releasing it pays one coin.
        s.Do("press " + popUp.name);
        s.Play(2.1f);
        s.Do("release " + popUp.name);
        Assert.Equal(1, PlayerPrefsManager.GetMoney());
        // 0.6 seconds on, the pop-up is gone and no second coin was paid.
        s.Play(0.6f);
        Assert.False(popUp.activeSelf);
        Assert.Equal(1, PlayerPrefsManager.GetMoney());

        // The next pop-up is left alone: after 5.1 seconds it shows as angry, and within five more
        // seconds one heart of five is lost.
        Assert.True(s.Play(10, until: () => s.Game.popUps.Any(p => p.activeSelf)));
        s.Play(5.1f);
        Assert.Contains("angry", s.Show());
        s.Play(5);
        Assert.Contains("hearts 4/5", s.Show());
    }

    [Fact]
    public void Continue_buys_a_life_after_a_hazard_and_after_the_hearts_run_out()
    {
        // 120 coins pay for two lives at 50 each, traced below as 120, 70, 20.
        var s = new Session(coins: 120);
        s.Do("click TapToPlay");
        s.Die();
        var killer = s.Game.killerHazard;
        // The dialog's count shows 3 at 1.6 seconds after death and 2 a second later.
        s.Do("wait 1.6");
        Assert.Contains("dialog ContinueDialog: 3", s.Show());
        s.Do("wait 1");
        Assert.Contains("dialog ContinueDialog: 2", s.Show());
        // Buying a life removes the hazard that killed the player and runs a count before play
        // goes on.
        s.Do("click BuyLife");
        Assert.Equal(70, PlayerPrefsManager.GetMoney());
        Assert.False(killer.activeSelf);
        Assert.Contains("count", s.Show());
        s.Do("wait 3");
        Assert.True(s.Game.isPlaying);

        // Even with avoidance, the run must end within 120 seconds, here with no hearts left, so
        // the second continue covers that way of dying.
        Assert.True(s.Play(120, until: () => s.Game.isDead));
        Assert.Equal(0, Session.Find<HealthManager>().currentHealth);
        s.Do("wait 1.6", "click BuyLife", "wait 3");
        Assert.Contains("hearts 5/5", s.Show());
        Assert.Equal(20, PlayerPrefsManager.GetMoney());
        Assert.True(s.Game.isPlaying);
        // No error may be logged by either revive.
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void Watching_an_ad_revives_without_spending_coins()
    {
        var s = new Session(coins: 80);
        s.Do("click TapToPlay");
        // Two restarts make the death below the third; each waits for TapToPlay, then clicks it
        // twice around a short wait.
        for (int restart = 0; restart < 2; restart++)
        {
            s.Die();
            s.Play(5, until: () => s.Show().Contains("TapToPlay"));
            s.Do("click TapToPlay", "wait 0.1", "click TapToPlay");
        }
        s.Die();
        // Watching the ad revives within 3.1 seconds without touching the 80 coins, and leaves
        // time at normal speed.
        s.Do("wait 1.6", "click WatchAd", "wait 3.1");
        Assert.True(s.Game.isPlaying);
        Assert.Equal(80, PlayerPrefsManager.GetMoney());
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void Pause_stops_time_and_resume_counts_down_before_play_goes_on()
    {
        var s = new Session();
        s.Do("click TapToPlay", "wait 0.5", "click PauseButton");
        // While paused, the player's x must stay the same through a second of waiting.
        var x = s.X;
        s.Do("wait 1");
        Assert.Equal(x, s.X);
        Assert.Contains("(time stopped)", s.Show());
        // Resume counts down from 3 while holding the player still; 3.5 seconds after Resume the
        // player moves again and no dialog remains.
        s.Do("click Resume");
        Assert.Contains("count 3", s.Show());
        s.Do("wait 1");
        Assert.Contains("count 2", s.Show());
        Assert.Equal(x, s.X);
        s.Do("wait 2", "wait 0.5");
        Assert.True(s.X > x);
        Assert.DoesNotContain("dialog", s.Show());
    }

    [Fact]
    public void Dialogs_open_over_the_fader_which_goes_with_the_last()
    {
        var s = new Session();
        // The fader must stay on while any dialog is open and go off only when the last one, here
        // the main menu, closes.
        var fader = Session.Find<UIManager>().fader;
        s.Do("click MainMenuButton", "click Settings");
        Assert.True(fader.activeSelf);
        s.Do("click SettingsClose");
        Assert.True(fader.activeSelf);
        Assert.Contains("dialog MainMenuDialog", s.Show());
        s.Do("click MenuClose");
        Assert.False(fader.activeSelf);
        // Each of these dialogs is opened and closed in turn; Do fails if any button is missing,
        // and none may stay open.
        s.Do("click SkinsButton", "click SkinClose", "click CoinButton", "click ShopClose");
        Assert.DoesNotContain("dialog", s.Show());
    }

    [Fact]
    public void Settings_toggle_music_sound_and_vibration()
    {
        var s = new Session();
        var music = Session.Find<MusicPlayer>().GetComponent<AudioSource>();
        // Turning music off stores off and stops the music player's AudioSource; turning it on
        // again restarts the source.
        s.Do("click MainMenuButton", "click Settings", "click Music");
        Assert.Equal("off", PlayerPrefsManager.GetMusic());
        Assert.False(music.isPlaying);
        Assert.Contains("dialog SettingsDialog: [MusicOff SoundOn VibrationOn]", s.Show());
        s.Do("click Music");
        Assert.True(music.isPlaying);
        s.Do("click Sound");
        Assert.Contains("dialog SettingsDialog: [MusicOn SoundOff VibrationOn]", s.Show());
        // With sound and vibration off, a death plays nothing (the sounds line is empty) and logs
        // no vibration.
        s.Do("click Vibration", "click SettingsClose", "click MenuClose", "click TapToPlay");
        s.Die();
        Assert.Contains("sounds: \n", s.Show());
        Assert.DoesNotContain("Handheld.Vibrate", s.Log);
        // Opening the menu and settings must stay silent too, since sound is still off.
        s.Play(5, until: () => s.Show().Contains("MainMenuButton"));
        s.Do("click MainMenuButton", "click Settings");
        Assert.Contains("sounds: \n", s.Show());
        // Turning vibration back on stores on and vibrates exactly once.
        s.Do("click Vibration");
        Assert.Equal("on", PlayerPrefsManager.GetVibration());
        Assert.Single(s.Log, "Handheld.Vibrate");
    }

    [Fact]
    public void A_bought_skin_is_selected_and_worn_into_the_next_run()
    {
        // Skin1 takes 1000 of the 1500 coins, leaving 500, and is selected and worn at once.
        var s = new Session(coins: 1500);
        s.Do("click SkinsButton", "wait 0.1", "click Skin1");
        Assert.Equal(500, PlayerPrefsManager.GetMoney());
        Assert.Contains("Skin1 [SELECTED]", s.Show());
        Assert.Contains("skin Ninja at size 1.286", s.Show());
        // Clicking the unbought Skin2 with 500 coins opens the shop instead.
        s.Do("click Skin2");
        Assert.Contains("dialog ShopDialog", s.Show());
        s.Do("click ShopClose", "click Skin0");
        Assert.Contains("skin Runner at size 1\n", s.Show());
        // Skin1 is selected again and must still be worn in the run after a death and restart.
        s.Do("click Skin1", "click SkinClose", "click TapToPlay");
        s.Die();
        s.Play(5, until: () => s.Show().Contains("TapToPlay"));
        s.Do("click TapToPlay", "wait 0.1", "click TapToPlay");
        Assert.Contains("running, skin Ninja at size 1.286", s.Show());
    }

    [Fact]
    public void The_coin_shop_adds_coins_only_when_the_store_pays()
    {
        var s = new Session();
        // By default the store fails the purchase, so no coins are added.
        s.Do("click CoinButton", "click Buy200");
        Assert.Contains(s.Log, l => l.StartsWith("OnPurchaseFailed"));
        Assert.Equal(0, PlayerPrefsManager.GetMoney());
        // From here the store pays, so 500 and 1300 give 1800 coins, which the coin text must show
        // too.
        UnityPurchasing.PaysForTests = true;
        s.Do("click Buy500", "click Buy1300");
        Assert.Equal(1800, PlayerPrefsManager.GetMoney());
        Assert.Equal("1800", GameObject.Find("Canvas/CoinUI/CoinText").GetComponent<TextMeshProUGUI>().text);
        // Restore is refused on the Linux player but goes on for the iPhone player; finally puts
        // the platform back even if the click fails.
        s.Do("click Restore");
        Assert.StartsWith("RestorePurchases FAIL. Not supported", s.Log.Last());
        Application.platform = RuntimePlatform.IPhonePlayer;
        try { s.Do("click Restore"); }
        finally { Application.platform = RuntimePlatform.LinuxPlayer; }
        Assert.StartsWith("RestorePurchases continuing", s.Log.Last());
    }

    [Fact]
    public void The_daily_reward_is_claimed_opened_and_counts_down_to_the_next()
    {
        var s = new Session();
        Assert.Contains("DailyRewardButton [CLAIM]", s.Show());
        // Claiming pays 100 coins and opens the daily bonus scene.
        s.Do("click DailyRewardButton", "wait 0.1");
        Assert.Equal(100, PlayerPrefsManager.GetMoney());
        Assert.StartsWith("scene 3: daily bonus", s.Show());
        Assert.DoesNotContain("Collect", s.Show());
        // Collect must be shown after two seconds. Its first click leaves the label as Collect,
        // and the second returns to the game scene.
        s.Do("wait 2", "click Collect");
        Assert.Equal("Collect", Session.Named("Collect").GetComponentInChildren<TextMeshProUGUI>().text);
        s.Do("click Collect", "wait 1.1");
        Assert.StartsWith("scene 2: game", s.Show());
        // The button is then disabled, counting down just under a day to the next claim, from
        // 23:59:50 to 23:59:59.
        Assert.Matches(@"\ndisabled buttons: DailyRewardButton \[23:59:5\d\]\n", s.Show());
    }

    [Fact]
    public void The_tutorial_waits_for_the_right_swipe_and_the_pop_up_once()
    {
        var s = new Session(tutorialDone: false);
        s.Do("click TapToPlay");
        // Avoidance is off so that the test's own swipes, not Play's, answer the hints.
        Assert.True(s.Play(5, avoid: false, until: () => s.Show().Contains("hint: swipe up")));
        var x = s.X;
        // The wrong swipe leaves the player stopped at the hint; the right one sets the player
        // going again, over two units in a second.
        s.Do("swipe down", "wait 1");
        Assert.Equal(x, s.X);
        s.Do("swipe up", "wait 1");
        Assert.True(s.X > x + 2);
        Assert.True(s.Play(5, avoid: false, until: () => s.Show().Contains("hint: swipe down")));
        s.Do("swipe down", "wait 1");
        Assert.False(s.Game.isDead);
        Assert.True(s.Play(10, until: () => s.Show().Contains("hint: hold")));
        var popUp = s.Game.popUps.First(p => p.activeSelf);
        // Pressing the pop-up clears the hint and stores the tutorial as done.
        s.Do("press " + popUp.name);
        Assert.DoesNotContain("hint", s.Show());
        Assert.Equal("true", PlayerPrefsManager.GetTutorial());
        s.Do("release " + popUp.name);
        s.Die();
        s.Play(5, until: () => s.Show().Contains("TapToPlay"));
        s.Do("click TapToPlay", "wait 0.1", "click TapToPlay");
        // After the restart the tutorial trigger stays off, so nothing stops the player, and the
        // unguarded run ends in death within 15 seconds.
        Assert.False(s.Game.tutorialTrigger.activeSelf);
        Assert.True(s.Play(15, avoid: false, until: () => !s.Game.isPlaying));
        Assert.True(s.Game.isDead);
    }

    [Fact]
    public void Scenery_scrolls_on_from_its_poolers_and_far_elements_are_grey_blue()
    {
        var s = new Session();
        s.Do("click TapToPlay");
        s.Play(20);
        foreach (var tag in new[] { "Sky", "Cloud", "NearElement" })
        {
            var pieces = Object.FindObjectsOfType<ObjectSlider>().Where(o => o.CompareTag(tag)).ToArray();
            // For each tag, a pooled clone must lie ahead of the player, and no object named with
            // the tag and 0 may remain.
            Assert.Contains(pieces, p => p.name.EndsWith("(Clone)") && p.transform.position.x > s.X);
            Assert.Null(Session.Named(tag + "0"));
        }
        var cloud = Object.FindObjectsOfType<ObjectSlider>().First(o => o.CompareTag("Cloud") && o.transform.position.x > s.X).transform;
        var x = cloud.position.x;
        s.Play(0.5f);
        // A cloud ahead of the player must move 1.5 units in half a second, 3 units a second,
        // compared to one decimal place.
        Assert.Equal(x + 1.5f, cloud.position.x, 1);
        var far = Session.Named("FarMountains").GetComponent<SpriteRenderer>();
        Assert.Equal(new Color(0.55f, 0.59f, 0.67f), far.color);
        Assert.Equal("GUI/Text Shader", far.material.shader.name);
    }

    [Fact]
    public void One_music_player_lives_across_scene_loads_and_obeys_the_setting()
    {
        var s = new Session();
        var music = Session.Find<MusicPlayer>();
        Assert.Contains("music: playing", s.Show());
        // Loading the daily bonus scene and coming back must keep the same single MusicPlayer.
        s.Do("click DailyRewardButton", "wait 2.1", "click Collect", "click Collect", "wait 0.1");
        Assert.StartsWith("scene 2", s.Show());
        Assert.Same(music, Assert.Single(Object.FindObjectsOfType<MusicPlayer>()));

        // A second Session with music stored off must report the music as off.
        var quiet = new Session(stored: () => PlayerPrefsManager.SetMusic("off"));
        Assert.Contains("music: off", quiet.Show());
    }
}
