// Plain stand-in for the KTPlay community SDK, used so the game's code can run on .NET.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The community overlay: Show opens and closes it at once; an interstitial notification shows
/// once it has been requested. Callbacks run synchronously, before the call returns.
/// </summary>
public class KTPlay : MonoBehaviour
{
	public enum KTInterstialNotificationEvent
	{
		InterstitialNotificationWillAppear,
		InterstitialNotificationDidCancel,
		InterstitialNotificationDidFinish,
	}

	public delegate void DeepLinkDelegate(string linkScheme);
	public delegate void ViewDidAppearDelegate();
	public delegate void ViewDidDisappearDelegate();
	public delegate void ActivityStatusChangedDelegate(bool hasActivityStatus);
	public delegate void DidDispatchRewardsDelegate(KTRewards rewards);
	public delegate void InterstitialNotificationDelegate(string interstitialId, KTInterstialNotificationEvent notificationEvent);

	public static ViewDidAppearDelegate OnViewDidAppear { get; private set; }
	public static ViewDidDisappearDelegate OnViewDidDisappear { get; private set; }

	/// <summary>Interstitial notification ids requested and not yet shown.</summary>
	public static readonly HashSet<string> RequestedInterstitials = new HashSet<string>();

	/// <summary>No deep links, activity or rewards come here: these delegates are never called.</summary>
	public static void SetDeepLinkDelegate(DeepLinkDelegate action) { }
	public static void SetViewDidAppearDelegate(ViewDidAppearDelegate action) { OnViewDidAppear = action; }
	public static void SetViewDidDisappearDelegate(ViewDidDisappearDelegate action) { OnViewDidDisappear = action; }
	public static void SetActivityStatusChangedDelegate(ActivityStatusChangedDelegate action) { }
	public static void SetDidDispatchRewardsDelegate(DidDispatchRewardsDelegate action) { }

	public static void SetNotificationEnabled(bool enabled)
	{
		Debug.Log("KTPlay.SetNotificationEnabled: " + enabled);
	}

	public static void SetLanguage(string preferredLanguage, string alternateLanguage)
	{
		Debug.Log("KTPlay.SetLanguage: " + preferredLanguage + ", " + alternateLanguage);
	}

	public static bool IsEnabled() { return true; }

	/// <summary>Opens the community view and closes it again.</summary>
	public static void Show()
	{
		Debug.Log("KTPlay.Show");
		if (OnViewDidAppear != null) OnViewDidAppear();
		if (OnViewDidDisappear != null) OnViewDidDisappear();
	}

	public static bool HasInterstitialNotification(string interstitialId)
	{
		return RequestedInterstitials.Contains(interstitialId);
	}

	public static void RequestInterstitialNotification(string interstitialId)
	{
		Debug.Log("KTPlay.RequestInterstitialNotification: " + interstitialId);
		RequestedInterstitials.Add(interstitialId);
	}

	/// <summary>Shows a requested notification (appear, then finish); one not requested is cancelled.</summary>
	public static void ShowInterstitialNotification(string interstitialId, InterstitialNotificationDelegate callback)
	{
		bool ready = RequestedInterstitials.Remove(interstitialId);
		Debug.Log("KTPlay.ShowInterstitialNotification: " + interstitialId + (ready ? "" : " (not requested)"));
		if (callback == null) return;
		if (ready)
		{
			callback(interstitialId, KTInterstialNotificationEvent.InterstitialNotificationWillAppear);
			callback(interstitialId, KTInterstialNotificationEvent.InterstitialNotificationDidFinish);
		}
		else
		{
			callback(interstitialId, KTInterstialNotificationEvent.InterstitialNotificationDidCancel);
		}
	}
}

/// <summary>Rewards handed out by the community; items holds KTPlayRewardsItem objects.</summary>
public class KTRewards
{
	public ArrayList items = new ArrayList();
}

public class KTPlayRewardsItem
{
	public string typeId;
	public string name;
	public int value;
}

public class KTUser
{
	public string userId;
}

public class KTError
{
	public string description;
}

public class KTAccountManager : MonoBehaviour
{
	public delegate void LoginDelegate(KTUser user, KTError error);

	/// <summary>Signs in the community user tied to the game's own user id.</summary>
	public static void LoginWithGameUser(string gameUserId, LoginDelegate callback)
	{
		KTUser user = null;
		KTError error = null;
		if (string.IsNullOrEmpty(gameUserId))
		{
			error = new KTError() { description = "empty game user id" };
		}
		else
		{
			user = new KTUser() { userId = gameUserId };
		}
		Debug.Log("KTAccountManager.LoginWithGameUser: " + gameUserId + (error == null ? "" : " failed: " + error.description));
		if (callback != null) callback(user, error);
	}
}
