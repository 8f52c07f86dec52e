/*
 * Request methods start loads, and Show methods display an ad only once it is ready, so callers
 * must request before they show. The banner view is built on first show and kept until
 * DestroyBanner. Each interstitial request replaces the old ad object with a new one wired to the
 * close handler, while the rewarded video uses the SDK's shared instance, wired once. SDK
 * callbacks pass through static handlers into parameterless static events, so listeners need no
 * reference to this manager.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Banner, interstitial and rewarded video ads (Google Mobile Ads), with static events for their outcomes.
/// </summary>
public class AdManager : AutoSingletonManager<AdManager>
{
    // Google's sample ad units.
    private const string BannerAdUnitId = "ca-app-pub-3940256099942544/6300978111";
    private const string InterstitialAdUnitId = "ca-app-pub-3940256099942544/1033173712";
    private const string RewardedVideoAdUnitId = "ca-app-pub-3940256099942544/5224354917";

    public static event Action OnVideoAdRewarded;
    public static event Action OnVideoAdClosed;
    public static event Action OnVideoLoaded;
    public static event Action OnInterstitialAdClosed;

    private BannerView bannerView;
    private InterstitialAd interstitial;
    // RewardBasedVideoAd.Instance is one for the app, so its handlers are added once.
    private static RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// False before any RequestInterstitial and while that request is still loading.
    /// </summary>
    public bool IsInterstitialAdLoaded { get { return interstitial != null && interstitial.IsLoaded(); } }

    public void ShowBanner()
    {
        // Created and loaded on the first call only; later calls show the same view again.
        if (bannerView == null)
        {
            bannerView = new BannerView(BannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
        bannerView.Show();
    }

    public void DestroyBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
            // Clearing the field makes the next ShowBanner build and load a new view.
            bannerView = null;
        }
    }

    public void RequestInterstitial()
    {
        if (interstitial != null)
        {
            // Every request makes a new ad object, so each object gets the close handler once.
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(InterstitialAdUnitId);
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowInterstitial()
    {
        // If nothing has loaded, the call is dropped and no new request is made.
        if (IsInterstitialAdLoaded)
        {
            interstitial.Show();
        }
    }

    public void RequestRewardBasedVideo()
    {
        // The field is static, so the first request from any instance adds the handlers; later
        // requests only load again.
        if (rewardBasedVideo == null)
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        }
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), RewardedVideoAdUnitId);
    }

    public void ShowRewardVideo()
    {
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    private static void HandleInterstitialClosed(object sender, EventArgs args)
    {
        if (OnInterstitialAdClosed != null)
            OnInterstitialAdClosed();
    }

    private static void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        if (OnVideoLoaded != null)
            OnVideoLoaded();
    }

    /// <summary>
    /// The Reward argument is dropped, so listeners only learn that a reward was earned.
    /// </summary>
    private static void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (OnVideoAdRewarded != null)
            OnVideoAdRewarded();
    }

    private static void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        if (OnVideoAdClosed != null)
            OnVideoAdClosed();
    }
}
