/*
 * Keeps one rewarded video ad loaded through the Google Mobile Ads singleton and turns a completed
 * view into an extra life. Start initializes the SDK and attaches handlers to the singleton's
 * events, and OnDestroy detaches the same set. While adLoaded is false, Update requests a new ad
 * about once every timeCheck seconds. The loaded callback sets the flag to stop those requests,
 * and the closed callback clears it so the next ad gets fetched. Game time is frozen while an ad
 * is open, and the reward callback calls BuyLife(true) on the continue dialog.
 */
using UnityEngine;

public class ADSManager : MonoBehaviour
{
    public string Rewarded_ID;
    private GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// True from the loaded callback until the ad is closed; while it is false, Update keeps
    /// issuing load requests.
    /// </summary>
    private bool adLoaded;
    private float timer;
    /// <summary>
    /// Seconds of scaled time between load attempts.
    /// </summary>
    private float timeCheck = 1;

    [Space]
    public ContinueDialog continueDialog;

    private void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";

        // Start runs before the first Update, and the timer starts at 0, so the first load request
        // comes about timeCheck seconds after this call.
        GoogleMobileAds.Api.MobileAds.Initialize(appId);
        adLoaded = false;

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// Detaches every handler that Start attached, because the SDK singleton outlives this
    /// component and would otherwise keep calling into a destroyed object. It relies on Start
    /// having assigned rewardBasedVideo.
    /// </summary>
    private void OnDestroy()
    {
        this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
    }

    private void Update()
    {
        if (adLoaded == false)
        {
            // Time.deltaTime is scaled, so while an ad is open and timeScale is 0 this timer does
            // not advance. Example: at 60 fps with timeCheck 1, about 60 frames pass between
            // requests, then the timer restarts at 0.
            timer += Time.deltaTime;
            if (timer >= timeCheck)
            {
                RequestRewardBasedVideo();
                timer = 0;
            }
        }
    }


    // Returns an empty ad request.
    private GoogleMobileAds.Api.AdRequest CreateAdRequest()
    {
        return new GoogleMobileAds.Api.AdRequest.Builder()
            .Build();
    }

    public void RequestRewardBasedVideo()
    {
        string adUnitId = Rewarded_ID;
        // Create an empty ad request.
        this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), adUnitId);
    }

    /// <summary>
    /// Does nothing when no ad has loaded yet, so the caller gets no callback and no reward in that
    /// case.
    /// </summary>
    public void ShowRewardBasedVideo()
    {
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
    }

    #region Banner callback handlers

    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    public void HandleAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    #endregion

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: "
                            + args.Message);
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
    }

    #endregion

    #region RewardBasedVideo callback handlers

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        this.adLoaded = true;
    }

    /// <summary>
    /// Leaves adLoaded false, so the next poll in Update retries the request about timeCheck
    /// seconds later.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
    }

    /// <summary>
    /// Freezes scaled time, which pauses gameplay and the retry timer in Update until the close
    /// callback sets timeScale back to 1.
    /// </summary>
    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        Time.timeScale = 0;
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
    }

    /// <summary>
    /// Clearing the flag restarts the polling in Update, so a fresh ad is loaded for the next show.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        this.adLoaded = false;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Runs when the viewer earns the reward and grants the life through BuyLife(true).
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
    {
        // The wired dialog may have closed itself already, and FindObjectOfType skips inactive ones.
        if (continueDialog == null)
        {
            continueDialog = FindObjectOfType<ContinueDialog>();
        }
        continueDialog.BuyLife(true);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
    }

    #endregion
}
