// Stand-in for the Google Mobile Ads Unity plugin (an ad service, not rebuilt): only the members the scripts call.
// A rewarded video loads as soon as it is requested; showing it prints one line saying a video played, then raises
// the rewarded and closed events. NativeExpressAdView is only named (a field that is never used).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class NativeExpressAdView { }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class Reward : EventArgs { }

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		private string loadedAdUnitId; // null while no video is loaded

		public void LoadAd(AdRequest request, string adUnitId) { loadedAdUnitId = adUnitId; }

		public bool IsLoaded() { return loadedAdUnitId != null; }

		public void Show()
		{
			if (loadedAdUnitId == null) return;
			Host.Output?.Invoke("GoogleMobileAds: rewarded video of " + loadedAdUnitId + " played");
			loadedAdUnitId = null;
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		// A new start of the app (Host.Reset): the handlers and the video of the last start are dropped.
		internal static void Reset() { Instance = new RewardBasedVideoAd(); }
	}
}
