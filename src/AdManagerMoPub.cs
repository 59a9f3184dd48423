/*
 * Paces full-screen ads with a timer, and loads, shows and reports rewarded video ads through the
 * MoPub Android SDK. Start initializes the SDK and subscribes to its events. Those handlers flip
 * the loading and loaded flags that Update, CheckAdTimer and RewardLoadTimer read to decide when
 * to request again. Callers run ShowAdWhenReady as a coroutine with a callback. The coroutine
 * holds until AdFinished, reached from a skip path or an SDK event, passes a result code to the
 * callback, clears it and drops isPlayingAd. While isPlayingAd is set, Update freezes game time
 * and sound is muted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdManagerMoPub : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts can reach it from their own Start.
	/// </summary>
	public static AdManagerMoPub adManagerMoPubInstance;
	[SerializeField]
	private bool isLoadingInterstitial;
	[SerializeField]
	private bool interstitialLoaded;
	[SerializeField]
	private bool isLoadingRewarded;
	[SerializeField]
	private bool rewardAdLoaded;
	[SerializeField]
	private int adCounter = 0;
	[SerializeField]
	private float adTimer;
	private bool adTimerReady = false;

	/// <summary>
	/// Result codes passed by AdFinished are 0 for complete, 1 for skipped, 2 for failed and 3 for
	/// rewarded.
	/// </summary>
	public delegate void AdComplete(int result);
	/// <summary>
	/// Holds the callbacks for the ad in progress. AdFinished calls them once and then sets this to
	/// null, so each caller hears only the result of its own ad.
	/// </summary>
	public AdComplete adComplete;
	
	[SerializeField]
	private bool isPlayingAd; //Used to check if the game should be frozen, or if the c# should load the next stage

	[SerializeField]
	private bool rewardLoadTimerStarted;
	[SerializeField]
	private int rewardRequestCounter = 0;
	[SerializeField]
	private float rewardRequestTimer;
	/// <summary>
	/// Set when the reward event arrives, so the close event that follows does not also report a
	/// skip.
	/// </summary>
	[SerializeField]
	private bool hasBeenRewarded;
	void Awake()
	{
		MoPubAndroid.EnableLocationSupport(false);
		adManagerMoPubInstance = this;
	}

	void Start()
	{
		if(adTimerShowAdTime < adTimerLoadAdTimeOffset)
		{
			Debug.LogError("Ad Timer is not set correctly! You have set the offset to be greater than the show ad time. Decrease the ad time offset or increase the ad show time.");
		}
		MoPubAndroid.InitializeSdk(new MoPubBase.SdkConfiguration {
			AdUnitId = interstitialAdUnitId,
			LogLevel = MoPubBase.LogLevel.MPLogLevelDebug
		});

		MoPubAndroid.LoadInterstitialPluginsForAdUnits(new string[] { interstitialAdUnitId });
		MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(new string[] { rewardAdUnitId });

		MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoaded;
		MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailed;
		MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissed;
		MoPubManager.OnInterstitialShownEvent += OnInterstitialShown;

		MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoaded;
		MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailed;
		MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlay;
		MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosed;
		MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedReward;
		MoPubManager.OnRewardedVideoShownEvent += OnRewardedAdShown;

		//Request the new ads
		MoPubManager.OnSdkInitializedEvent += OnSdkInitilized;

	}

	void Update()
	{
		// Because Time.deltaTime is scaled, the ad timer and the reward retry timer stand still
		// while timeScale is 0 during an ad.
		CheckAdTimer();
		//Stop time when the ad is playing
		if(isPlayingAd && Time.timeScale != 0)
		{
			// Freezes game time for the whole ad; the branch below restores it once AdFinished
			// clears isPlayingAd.
			Time.timeScale = 0;
		}
		else if(Time.timeScale == 0 && !isPlayingAd)
		{
			Time.timeScale = 1;
		}

		// Retries run only while a retry cycle is on, no request is in flight and no ad is loaded.
		if(rewardLoadTimerStarted && !isLoadingRewarded && !rewardAdLoaded)
		{
			RewardLoadTimer();
		}
	}

	/// <summary>
	/// With the values of 75 and 15, an interstitial is requested once adTimer reaches 60, and the
	/// timer becomes ready at 75, so the ad has about 15 seconds to load before it may be shown.
	/// </summary>
	private void CheckAdTimer()
	{
		if(!adTimerReady)
		{
			adTimer += (1 * Time.deltaTime);
			//We want to request an interstitial a few seconds before the ad will actually be shown
			if(!isLoadingInterstitial && !interstitialLoaded && adTimer >= (adTimerShowAdTime - adTimerLoadAdTimeOffset) )
			{
				RequestInterstitial();
			}
			if(adTimer >= adTimerShowAdTime)
			{
				// The timer stays ready, and adTimer stops counting, until ResetAdTimer or
				// SetAdTimer runs.
				adTimerReady = true;
			}
		}
	}

	private void ResetAdTimer()
	{
		adTimer = 0;
		adTimerReady = false;

		Debug.Log("Resetting ad timer");
	}

	private void SetAdTimer(float time)
	{
		adTimer = time;
		adTimerReady = false;
	}

	/// <summary>
	/// The first call requests at once and bumps the counter. Later calls only count time, and
	/// after 6 seconds the counter is cleared so the next call requests again. Update calls this
	/// only while no request is in flight, which gives one retry about 6 seconds after each
	/// failure.
	/// </summary>
	private void RewardLoadTimer()
	{
		if(rewardRequestCounter < 1)
		{
			rewardRequestCounter++;
			RequestReward();
			return;
		}
		
		rewardRequestTimer += (1 * Time.deltaTime);

		if(rewardRequestTimer >= 6)
		{
			rewardRequestCounter = 0;
			rewardRequestTimer = 0;
		}
	}

	/// <summary>
	/// Only turns the retry cycle on. It does nothing if an ad is loaded, a request is in flight or
	/// a cycle is already running. The cycle ends in OnRewardedVideoLoaded or
	/// OnRewardedVideoClosed.
	/// </summary>
	public void StartRewardLoadingAttempts()
	{
		if(rewardAdLoaded)
		{
			return;
		}

		if(isLoadingRewarded)
		{
			return;
		}

		if(rewardLoadTimerStarted)
		{
			return;
		}

		rewardLoadTimerStarted = true;

	}

	/// <summary>
	/// At exactly 5 calls an interstitial is requested early, apart from the timer; a completed or
	/// rewarded ad sets the counter back to 0.
	/// </summary>
	public void IncrementAdCounter()
	{
		adCounter++;
		if(adCounter == 5)
		{
			Debug.Log("Ad counter is ready to load new ad");
			if(!isLoadingInterstitial)
			{
				RequestInterstitial();
			}
		}
	}

	public bool CheckIfRewardAdLoaded()
	{
		return rewardAdLoaded;
	}

	public bool CheckIfAdLoaded()
	{
		return interstitialLoaded;
	}

	private void RequestReward()
	{
		MoPubAndroid.RequestRewardedVideo(rewardAdUnitId);
		// Blocks further retries until a loaded or failed event clears it.
		isLoadingRewarded = true;

		Debug.Log("Finished reward ad request");
	}

	private void RequestInterstitial()
	{
		MoPubAndroid.RequestInterstitialAd(interstitialAdUnitId);
		// Keeps CheckAdTimer and ShowAdWhenReady from sending a second request while this one is
		// pending.
		isLoadingInterstitial = true;

		Debug.Log("Finished interstitial ad request");
	}

	//Should be called in a coroutine, has amount of time to want for the ad to become available before exiting
	public IEnumerator ShowAdWhenReady(string adType, AdComplete callBack)
	{
		// Sound stays muted for the whole ad; AdFinished turns it back on.
		AudioManager.audioManagerInstance.canSound = false;
		// Subscribed before any branch, so the skip and failure paths below also reach the
		// callback.
		adComplete += callBack;
		//Timers
		if(adType.Equals("normal"))
		{
			//Player chooses no ads mode, or the ad timer is not ready yet
			if(Game.gameInstance.noAdsMode || !adTimerReady)
			{
				if(!Game.gameInstance.noAdsMode)
				{
					Debug.Log("Skipping this ad becuase of no ads mode or adcounter");
				}

				AdFinished(AdResult.Skipped);
				yield break;
			}
			
			// Polls every 0.25 seconds. timeout reaches 1 on the fifth pass, so the interstitial
			// gets about one second to finish loading before the call reports failure.
			float timeout = 0;
			while(!interstitialLoaded)
			{
				if(!isLoadingInterstitial)
				{
					RequestInterstitial();
				}
				Debug.Log("Waiting for ad to become ready..." + timeout);
				//If vec exception, remove the max timer out of the loading loop
				if(timeout >= 1f)
				{
					Debug.Log("Breaking out, noraml ad not ready in time!");
					AdFinished(AdResult.Failed);
					if(!isLoadingInterstitial)
					{
						RequestInterstitial();
					}
					yield break;
				}

				timeout += .25f;
				yield return new WaitForSeconds(0.25f);
			}

			if(interstitialLoaded)
			{
				MoPubAndroid.ShowInterstitialAd(interstitialAdUnitId);
			}
            else
            {
				AdFinished(AdResult.Failed);
            }
		}
		else if(adType.Equals("reward"))
		{
			Debug.Log("Trying to play reward ad");
			if(rewardAdLoaded)
			{		
				MoPubAndroid.ShowRewardedVideo(rewardAdUnitId);
			}
			else
			{
				Debug.Log("Trying to play unloaded reward ad");
				AdFinished(AdResult.Failed);
				yield break;
			}
		
		}


		// The coroutine stays here until an SDK event calls AdFinished, which clears isPlayingAd.
		isPlayingAd = true;
		while(isPlayingAd)
		{
			Debug.Log("PlayingAdInCoroutinte");
			yield return null;
		}
	}

	/// <summary>
	/// Maps the result to its code for the callback, then always clears the callback and
	/// isPlayingAd and turns sound back on. Only Complete restarts the full ad pacing.
	/// </summary>
	public void AdFinished(AdResult result)
	{
		if(result == AdResult.Complete)
		{
			if(adComplete != null)
			{
				adComplete(0);
			}
			adCounter = 0; //Maybe makes sense, that after playing someones ad they get some pacer on your ads
			ResetAdTimer();
		}
		else if(result == AdResult.Skipped)
		{
			Debug.Log("Skipped delegate trying to call");
			if(adComplete != null)
			{
				adComplete(1);
			}
		}
		else if(result == AdResult.Failed)
		{
			if(adComplete != null)
			{
				adComplete(2);
			}
		}
		else if(result == AdResult.Rewarded)
		{
			if(adComplete != null)
			{
				adComplete(3);
			}
			//The player has earned a reward, reset counter
			adCounter = 0;
			// A reward pulls the pacer back only part way. If the timer had passed 37 seconds
			// (integer half of 75) or was ready, it is set to 37.5, which leaves 37.5 seconds to
			// the next interstitial and 22.5 to its preload.
			if(adTimer >= (adTimerShowAdTime  / 2) || adTimerReady)
			{
				SetAdTimer((adTimerShowAdTime * .5f) );
			}
		}

		adComplete = null;
		isPlayingAd = false;
		AudioManager.audioManagerInstance.canSound = true;
	}

	#region
	/// <summary>
	/// The first rewarded request is sent here, once the SDK reports that it is initialized.
	/// </summary>
	private void OnSdkInitilized(string adUnitId)
	{
		//Sdk only initilized in rewarded ad plugin, so request reward here;
		RequestReward();
	}
	private void OnInterstitialFailed(string adUnitId, string errorCode)
	{
		MonoBehaviour.print("HandleOnInterstitialFailed event received");
		// Clearing both flags lets CheckAdTimer or ShowAdWhenReady request again.
		isLoadingInterstitial = false;
		interstitialLoaded = false;

	}
	private void OnInterstitialDismissed(string adUnitId) 
	{
		MonoBehaviour.print("HandleOnInterstitialDismissed event received");
		interstitialLoaded = false;

		// Dismissal is the only event that reports a complete interstitial, and so the only place
		// where the ad timer is reset.
		AdFinished(AdResult.Complete);
	}
	private void OnInterstitialLoaded(string adUnitId)
	{
		MonoBehaviour.print("HandleOnInterstitialLoaded event received");
		isLoadingInterstitial = false;
		interstitialLoaded = true;
	}
	private void OnInterstitialShown(string adUnitId) 
	{
		// Cleared as soon as the ad is on screen, so the same ad cannot be shown twice.
		interstitialLoaded = false;
	}

	private void OnRewardedVideoFailed(string adUnitId, string errorMsg)
	{
		MonoBehaviour.print("HandleRewardBasedVideoFailedToLoad event");
		isLoadingRewarded = false;
		rewardAdLoaded = false;
		// Starts the retry cycle, or leaves a cycle that is already running alone.
		StartRewardLoadingAttempts();
	}
	private void OnRewardedVideoClosed(string adUnitId)
	{
		MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
		rewardAdLoaded = false;
		// Cleared so that StartRewardLoadingAttempts below can begin a new cycle.
		rewardLoadTimerStarted = false;

		// If the reward event came first, AdFinished has already run and the close resets the flag;
		// otherwise closing early counts as a skip. Either way a new rewarded ad is loaded.
		if(!hasBeenRewarded)
		{
			AdFinished(AdResult.Skipped);
		}
		else
		{
			hasBeenRewarded = false;
		}
		StartRewardLoadingAttempts();
	}
	private void OnRewardedVideoFailedToPlay(string adUnitId, string errorMsg)
	{
		MonoBehaviour.print("HandleRewardBasedVideoFailedToPlay event received");
		rewardAdLoaded = false;

		AdFinished(AdResult.Failed);
		StartRewardLoadingAttempts();
	}
	private void OnRewardedVideoReceivedReward(string adUnitId, string json, float rewardAmount)
	{
		MonoBehaviour.print("HandleRewardBasedVideoRewarded event received");
		hasBeenRewarded = true;
		rewardAdLoaded = false;

		// Reports the reward before the close event arrives, so callers see result 3.
		AdFinished(AdResult.Rewarded);
	}
	private void OnRewardedVideoLoaded(string adUnitId)
	{
		MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
		isLoadingRewarded = false;
		rewardAdLoaded = true;
		// Ends the retry cycle and resets its counters for the next one.
		rewardLoadTimerStarted = false;
		rewardRequestTimer = 0;
		rewardRequestCounter = 0;
	}
	private void OnRewardedAdShown(string adUnitId)
	{

	}
	#endregion

	public enum AdResult
	{
		Failed,
		Complete,
		Skipped,
		Rewarded
	}

	#region
	/// <summary>
	/// Seconds between interstitials, and how many seconds before that point loading starts. The
	/// offset must not exceed the show time, which Start checks.
	/// </summary>
	int adTimerShowAdTime = 75;
	int adTimerLoadAdTimeOffset = 15; //Starts trying to load the regular ads when this far away from the ad ready time

	string interstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID"; 
	string rewardAdUnitId = "YOUR_REWARDED_AD_UNIT_ID";

    #endregion
}
