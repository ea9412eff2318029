/*
 * Keeps one ad controller alive across scene loads and shows interstitial and rewarded ads from
 * Chartboost and Google Mobile Ads. Start caches a Chartboost interstitial and loads a Google one,
 * and the show methods pick whichever is ready. The shared adShown flag blocks further
 * interstitials once one is shown. A completed Chartboost rewarded video credits the ScoreListener
 * found by FindScoreListener, which must run first or the reward is ignored.
 */
using UnityEngine;

public class Ads : MonoBehaviour {

	private GoogleMobileAds.Api.InterstitialAd interstitial;
	private ScoreListener scoreListener;

	/// <summary>
	/// Once true, both interstitial show methods do nothing.
	/// </summary>
	public bool adShown;
	public int adShownCount;
	// Use this for initialization
	void Awake() {
		// Keeping this object across scenes preserves adShown and adShownCount.
		DontDestroyOnLoad (this);
	}

	public void FindScoreListener() {
		scoreListener = FindObjectOfType(typeof(ScoreListener)) as ScoreListener;
	}

	void OnEnable() {
		// Removed again in OnDisable, so a disabled object gets no reward callbacks.
		ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
	}

	void OnDisable() {
		ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
	}

	void didCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward) {
		if (scoreListener != null) {
			scoreListener.AddMoney ();
			scoreListener.moneyEarned.text = (scoreListener.money * 2).ToString();
			scoreListener.doubleMoneyButton.SetActive (false);
		}
	}


	void Start () {
		CacheInterstitial();
		RequestInterstitial();
	}

	public void RequestInterstitial() {
		string adUnitId = "YOUR_AD_UNIT_ID";

		// Initialize an InterstitialAd.
		interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
		// Create an empty ad request.
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}

	public void CacheInterstitial() {
		ChartboostSDK.Chartboost.cacheInterstitial (ChartboostSDK.CBLocation.HomeScreen);
	}

	public void ShowInterstitials() {
		// Chartboost is tried first, with Google only as fallback; ShowInterstitialMenu uses the
		// opposite order.
		if (!adShown) {
			if (ChartboostSDK.Chartboost.hasInterstitial (ChartboostSDK.CBLocation.HomeScreen)) {
				adShown = true;
				ChartboostSDK.Chartboost.showInterstitial (ChartboostSDK.CBLocation.HomeScreen);
			} else if (interstitial.IsLoaded ()) {
				adShown = true;
				interstitial.Show ();
			}
		}
	}

	public void ShowInterstitialMenu() {
		if (!adShown) {
			// The count rises on each call while adShown is false, so only calls 3, 6, 9 can show
			// an ad; a third call with no ad ready still spends its turn.
			adShownCount++;
			if (interstitial.IsLoaded () && adShownCount % 3 == 0) {
				adShown = true;
				interstitial.Show ();
			} else if ( ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.HomeScreen) && adShownCount % 3 == 0) {
				adShown = true;
				ChartboostSDK.Chartboost.showInterstitial (ChartboostSDK.CBLocation.HomeScreen);
			}
		}
	}

	// RewardedVideo

	public bool HasRewardedVideo () {
		if (ChartboostSDK.Chartboost.hasRewardedVideo (ChartboostSDK.CBLocation.HomeScreen)) {
			return true;
		} else {
			return false;
		}
	}

	public void CacheRewardedVideo () {
		ChartboostSDK.Chartboost.cacheRewardedVideo (ChartboostSDK.CBLocation.HomeScreen);
	}

	public void ShowRewardedVideo () {
		if (HasRewardedVideo ()) {
			ChartboostSDK.Chartboost.showRewardedVideo (ChartboostSDK.CBLocation.HomeScreen);
		}
	}
}
