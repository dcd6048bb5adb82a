using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's one way into the publisher's SDKs (Yodo1, KTPlay). Each call is handed on to the
/// static Yodo1Bridge, which talks to the SDKs; the few the bridge has no call for are covered here.
/// </summary>
public class Yodo1Manager : Singleton<Yodo1Manager>
{
	bool sdkInited;

	/// <summary>Starts the SDKs through the bridge, once; CollusionManager calls it when the resource pool is ready.</summary>
	public void InitSDK()
	{
		if (sdkInited)
		{
			return;
		}
		sdkInited = true;
		Yodo1Bridge.InitSDK();
	}

	public string GetVersion()
	{
		return Yodo1Bridge.GetVersion();
	}

	/// <summary>Marks that the player reached a point of interest (e.g. a button), in the log.</summary>
	public void DebugPoint(string pointName)
	{
		Debug.Log("Yodo1Manager.DebugPoint: " + pointName);
	}

	// store

	public bool IsPlatformStoreReady { get { return Yodo1Bridge.IsPlatformStoreReady; } }

	public bool PlatformStorePurchasesAllowed { get { return Yodo1Bridge.PlatformStorePurchasesAllowed; } }

	public void Purchase(string productId)
	{
		Yodo1Bridge.Purchase(productId);
	}

	public void RestorePurchases()
	{
		Yodo1Bridge.RestorePurchases();
	}

	public string GetProductPrice(string productId)
	{
		return Yodo1Bridge.GetProductPrice(productId);
	}

	// ads

	public bool IsVideoAdReady { get { return Yodo1Bridge.IsVideoAdReady; } }

	/// <summary>Shows a rewarded video; callback gets true when it was watched to the end.</summary>
	public void ShowVideoAd(Action<bool> callback)
	{
		Yodo1Bridge.ShowVideoAd(callback);
	}

	/// <summary>
	/// Shows an interstitial ad when one is ready, at the unset position (GamePosition's default, GameOver);
	/// otherwise callback gets false at once.
	/// </summary>
	public void ShowInterstitialAd(Action<bool> callback)
	{
		if (Yodo1Bridge.IsInterstitialAdReady)
		{
			Yodo1Bridge.ShowInterstitialAd(default(GamePosition), callback);
		}
		else if (callback != null)
		{
			callback(false);
		}
	}

	public bool IsTicketInterstitialAdLoaded()
	{
		return Yodo1Bridge.IsTicketInterstitialAdLoaded();
	}

	public void ShowTicketInterstitialAd()
	{
		Yodo1Bridge.ShowTicketInterstitialAd();
	}

	// offerwall

	public bool IsOfferwallReady()
	{
		return Yodo1Bridge.IsOfferwallReady();
	}

	public void ShowOfferwall()
	{
		Yodo1Bridge.ShowOfferwall();
	}

	/// <summary>A setting the publisher can change remotely; defaultValue where none is set.</summary>
	public T GetOnlineParam<T>(string name, T defaultValue)
	{
		return Yodo1Bridge.GetOnlineParam(name, defaultValue);
	}

	// analytics

	public void AnalyticsEvent(AnalyticsType eventName, string eventData = null)
	{
		Yodo1Bridge.AnalyticsEvent(eventName, eventData);
	}

	public void AnalyticsEvent(string eventName, Dictionary<string, string> eventData = null)
	{
		Yodo1Bridge.AnalyticsEvent(eventName, eventData);
	}

	public void AnalyticsReward(double coin, AnalyticsType currencyType, string subType = null)
	{
		Yodo1Bridge.AnalyticsReward(coin, currencyType, subType);
	}

	public void AnalyticsPurchase(AnalyticsType currencyType, int itemNumber, double coin)
	{
		Yodo1Bridge.AnalyticsPurchase(currencyType, itemNumber, coin);
	}

	public void AnalyticsMission(int level, AnalyticsMissionStatus status)
	{
		Yodo1Bridge.AnalyticsMission(level, status);
	}

	// notifications, recording, share, toasts

	public bool NotificationSupport { get { return Yodo1Bridge.NotificationSupport; } }

	public void CancelAllNotification()
	{
		Yodo1Bridge.CancelAllNotification();
	}

	/// <summary>A local notification with the text, shown at the date.</summary>
	public void SendNotification(string content, DateTime date)
	{
		Yodo1Bridge.SendNotification(content, date);
	}

	public bool RecordingSupport { get { return Yodo1Bridge.RecordingSupport; } }

	public void OpenShareDialog(string shareText, Texture2D texture = null)
	{
		Yodo1Bridge.OpenShareDialog(shareText, texture);
	}

	public void ShowToast(string message)
	{
		Yodo1Bridge.ShowToast(message);
	}

	// in-game push

	public bool IsCanShowInGamePush()
	{
		return Yodo1Bridge.IsCanShowInGamePush();
	}

	public string GetShowInGamePushText()
	{
		return Yodo1Bridge.GetShowInGamePushText();
	}

	// user, leaderboards, achievements

	/// <summary>Whether the platform has a game service to sign in to (Google Play Games / Game Center).</summary>
	public bool GooglePlayServiceSupport { get { return Yodo1Bridge.PlatformGameCenterSupport; } }

	public bool UserIsSignedIn()
	{
		return Yodo1Bridge.UserIsSignedIn();
	}

	/// <summary>Signs in; userStateCallback gets (signed in, cancelled by the user).</summary>
	public void UserLogin(Action<bool, bool> userStateCallback)
	{
		Yodo1Bridge.UserLogin(userStateCallback);
	}

	public void UserLogout(Action<bool, bool> userStateCallback)
	{
		Yodo1Bridge.UserLogout(userStateCallback);
	}

	public bool LeaderboardSupport { get { return Yodo1Bridge.LeaderboardAvailable; } }

	/// <summary>Reports a score to the overall leaderboard (player null) or to the hero's own.</summary>
	public void UpdateScore(long score, Player player = null)
	{
		Yodo1Bridge.UpdateScore(score, player);
	}

	public void OpenLeaderboard(Player player = null)
	{
		Yodo1Bridge.OpenLeaderboard(player);
	}

	public void OpenAchievement()
	{
		Yodo1Bridge.OpenAchievement();
	}

	/// <summary>
	/// Advances an achievement by steps; -1 (the default) completes it. The SDK unlocks achievements
	/// whole, so the bridge unlocks it.
	/// </summary>
	public void UnlockAchievementStep(AchievementType type, int steps = -1)
	{
		Yodo1Bridge.UnlockAchievementStep(type);
	}

	// cloud save

	/// <summary>Whether the platform can keep the save in the cloud (through its game service; the user must also be signed in).</summary>
	public bool SaveGameToCloudSupport { get { return Yodo1Bridge.PlatformGameCenterSupport; } }

	public void SaveGameToCloud(string value, Action<bool> callback)
	{
		Yodo1Bridge.SaveGameToCloud(value, callback);
	}

	/// <summary>Reads the cloud save; callback gets (success, the saved value or empty).</summary>
	public void LoadGameFromCloud(Action<bool, string> callback)
	{
		Yodo1Bridge.LoadGameFromCloud(callback);
	}

	// KTPlay community

	public bool KTPlayEnabled()
	{
		return Yodo1Bridge.KTPlayEnabled();
	}

	public bool KTPlayHasNewMessage { get { return Yodo1Bridge.KTPlayHasNewMessage; } }

	public bool KTPlayIsSignedIn()
	{
		return Yodo1Bridge.KTPlayIsSignedIn();
	}

	public void KTPlayLogin()
	{
		Yodo1Bridge.KTPlayLogin();
	}

	public void KTPlayShow()
	{
		Yodo1Bridge.KTPlayShow();
	}

	/// <summary>Pays out the rewards the social SDKs handed out since the last call.</summary>
	public void SocialRewardApply()
	{
		Yodo1Bridge.SocialRewardApply();
	}
}
