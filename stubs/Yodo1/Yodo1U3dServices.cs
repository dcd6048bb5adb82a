// Plain stand-in for the Yodo1 U3d SDK (account, billing, ads, analytics, cloud save and the rest), used so the game's code can run on .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Yodo1U3d
{
	public static class Yodo1U3dUtils
	{
		/// <summary>This build is not published through any store channel, so the code is empty.</summary>
		public static string GetPublishChannelCode() { return string.Empty; }

		/// <summary>A stable id for this machine and user: a hash of the machine and user names.</summary>
		public static string getDeviceId()
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
			return Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
		}

		/// <summary>The version of the running program (the entry assembly, else this one).</summary>
		public static string getVersionName()
		{
			Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(Yodo1U3dUtils).Assembly;
			Version version = assembly.GetName().Version;
			return version == null ? string.Empty : version.ToString();
		}

		public static void openReviewPage(string url)
		{
			Debug.Log("Yodo1U3dUtils.openReviewPage: " + url);
		}

		/// <summary>Whether a "more games" page can be shown; there is none here.</summary>
		public static bool SwitchMoreGame() { return false; }

		public static void ShowMoreGame()
		{
			Debug.Log("Yodo1U3dUtils.ShowMoreGame");
		}
	}

	public static class Yodo1U3dAccount
	{
		/// <summary>The signed-in user, or null when signed out.</summary>
		public static Yodo1U3dUser CurrentUser { get; private set; }

		public static void submitUser(Yodo1U3dUser user)
		{
			Debug.Log("Yodo1U3dAccount.submitUser: " + user);
		}

		/// <summary>Signs in a local user named after the machine's user and reports it to the login delegate.</summary>
		public static void login(int loginType, string extra)
		{
			CurrentUser = new Yodo1U3dUser() { PlayedId = Environment.UserName };
			Debug.Log("Yodo1U3dAccount.login(" + loginType + "): " + CurrentUser);
			if (Yodo1U3dSDK.login != null)
			{
				Yodo1U3dSDK.login(1, CurrentUser);
			}
		}

		public static void logout()
		{
			Debug.Log("Yodo1U3dAccount.logout: " + CurrentUser);
			CurrentUser = null;
			if (Yodo1U3dSDK.logout != null)
			{
				Yodo1U3dSDK.logout(1);
			}
		}
	}

	/// <summary>Billing with no payment behind it: the store lists its products, purchases fail and restores find nothing.</summary>
	public static class Yodo1U3dPayment
	{
		/// <summary>For tests only: when true, purchases succeed and restores return what was bought. Default false.</summary>
		public static bool TestAnswersPaid;

		/// <summary>Products bought while TestAnswersPaid was on.</summary>
		public static readonly List<string> PaidProducts = new List<string>();
		/// <summary>The store's products, as the publisher's back end lists them; the start fills it with the game's packages.</summary>
		public static readonly List<Yodo1U3dProductData> Products = new List<Yodo1U3dProductData>();

		public static void purchase(string productId, Yodo1U3dConstants.PayType payType)
		{
			Debug.Log("Yodo1U3dPayment.purchase: " + productId + " (paid: " + TestAnswersPaid + ")");
			Yodo1U3dConstants.PayStatus status = Yodo1U3dConstants.PayStatus.PayFailed;
			string orderId = string.Empty;
			if (TestAnswersPaid)
			{
				status = Yodo1U3dConstants.PayStatus.PaySuccess;
				orderId = Guid.NewGuid().ToString("N");
				PaidProducts.Add(productId);
			}
			if (Yodo1U3dSDK.purchase != null)
			{
				Yodo1U3dSDK.purchase(status, orderId, productId, payType);
			}
		}

		public static void restorePurchases()
		{
			List<Yodo1U3dProductData> found = new List<Yodo1U3dProductData>();
			if (TestAnswersPaid)
			{
				foreach (string productId in PaidProducts)
				{
					found.Add(new Yodo1U3dProductData() { ProductId = productId });
				}
			}
			Debug.Log("Yodo1U3dPayment.restorePurchases: " + found.Count + " found");
			Yodo1U3dSDK.SharedInstance.StartCoroutine(AnswerRestore(found));
		}

		/// <summary>The store's answer to a restore comes on a later frame, as a store's does.</summary>
		static IEnumerator AnswerRestore(List<Yodo1U3dProductData> found)
		{
			yield return null;
			if (Yodo1U3dSDK.restorePurchases != null)
			{
				Yodo1U3dSDK.restorePurchases(found.Count > 0 ? 1 : 0, found);
			}
		}

		/// <summary>Answers with the store's products; with none, the store reads as not ready.</summary>
		public static void requestProductsData()
		{
			Debug.Log("Yodo1U3dPayment.requestProductsData: " + Products.Count + " products");
			if (Yodo1U3dSDK.requestProductsInfo != null)
			{
				Yodo1U3dSDK.requestProductsInfo(Products.Count > 0 ? 1 : 0, new List<Yodo1U3dProductData>(Products));
			}
		}

		/// <summary>Looks for paid but undelivered orders; there are none.</summary>
		public static void QueryLossOrder()
		{
			Debug.Log("Yodo1U3dPayment.QueryLossOrder");
			if (Yodo1U3dSDK.lossOrderIdPurchases != null)
			{
				Yodo1U3dSDK.lossOrderIdPurchases(1, new List<Yodo1U3dProductData>());
			}
		}

		public static void sendGoods(string orderId)
		{
			Debug.Log("Yodo1U3dPayment.sendGoods: " + orderId);
		}
	}

	/// <summary>Ads that show at once and finish.</summary>
	public static class Yodo1U3dAdvert
	{
		public static bool HasVideoAd() { return true; }

		public static void showRewardVideo()
		{
			Debug.Log("Yodo1U3dAdvert.showRewardVideo");
			if (Yodo1U3dSDK.rewardVideo != null)
			{
				Yodo1U3dSDK.rewardVideo(Yodo1U3dConstants.AdEvent.AdEventFinish, 1);
				Yodo1U3dSDK.rewardVideo(Yodo1U3dConstants.AdEvent.AdEventClose, 0);
			}
		}
	}

	public static class Yodo1U3dAnalytics
	{
		static void Record(string line)
		{
			Debug.Log("Yodo1U3dAnalytics." + line);
		}

		public static void setPlayerLevel(long level)
		{
			Record("setPlayerLevel: " + level);
		}

		public static void customEvent(string eventName, Dictionary<string, string> eventData)
		{
			StringBuilder line = new StringBuilder("customEvent: " + eventName);
			if (eventData != null)
			{
				foreach (KeyValuePair<string, string> pair in eventData)
				{
					line.Append(" " + pair.Key + "=" + pair.Value);
				}
			}
			Record(line.ToString());
		}

		public static void onGameReward(double coin, string reason, int source)
		{
			Record("onGameReward: " + coin + " " + reason + " " + source);
		}

		public static void onPurchanseGamecoin(string item, int number, double price)
		{
			Record("onPurchanseGamecoin: " + item + " x" + number + " " + price);
		}

		public static void onUseItem(string item, int number, double price)
		{
			Record("onUseItem: " + item + " x" + number + " " + price);
		}

		public static void missionBegin(string missionId) { Record("missionBegin: " + missionId); }
		public static void missionCompleted(string missionId) { Record("missionCompleted: " + missionId); }
		public static void missionFailed(string missionId) { Record("missionFailed: " + missionId); }
	}

	public static class Yodo1LocalPushNotification
	{
		public static void PushNotification(string key, int id, long secondsFromNow, string title, string content)
		{
			Debug.Log("Yodo1LocalPushNotification.PushNotification " + id + " in " + secondsFromNow + "s: " + title + ": " + content);
		}

		public static void CancelNotification(string key, int id)
		{
			Debug.Log("Yodo1LocalPushNotification.CancelNotification " + id);
		}
	}

	public static class Yodo1U3dLeaderboard
	{
		public static void updateScore(string leaderboardId, long score)
		{
			Debug.Log("Yodo1U3dLeaderboard.updateScore: " + leaderboardId + " " + score);
		}

		public static void leaderboardsOpen()
		{
			Debug.Log("Yodo1U3dLeaderboard.leaderboardsOpen");
		}
	}

	public static class Yodo1U3dAchievement
	{
		public static void achievementsUnlock(string achievementId)
		{
			Debug.Log("Yodo1U3dAchievement.achievementsUnlock: " + achievementId);
		}

		public static void achievementsOpen()
		{
			Debug.Log("Yodo1U3dAchievement.achievementsOpen");
		}
	}

	/// <summary>Cloud save kept as files under Application.persistentDataPath/Yodo1Cloud.</summary>
	public static class Yodo1U3diCloud
	{
		public delegate void ValueReceiver(int resultCode, string saveName, string saveValue);

		public static string PathFor(string saveName)
		{
			return Path.Combine(Application.persistentDataPath, "Yodo1Cloud", saveName + ".txt");
		}

		public static void saveToCloud(string saveName, string saveValue)
		{
			string path = PathFor(saveName);
			Debug.Log("Yodo1U3diCloud.saveToCloud: " + saveName + " -> " + path);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, saveValue ?? string.Empty);
		}

		/// <summary>
		/// Reads the value saved under saveName and hands it to callback (the SDK's result receiver, which
		/// passes it on to the get-value delegate): code 1 with the value, 2 if nothing is saved, 0 on a read error.
		/// </summary>
		public static void loadToCloud(string saveName, Yodo1U3dSDK receiver, ValueReceiver callback)
		{
			string path = PathFor(saveName);
			int resultCode;
			string value = string.Empty;
			if (!File.Exists(path))
			{
				resultCode = 2;
			}
			else
			{
				try
				{
					value = File.ReadAllText(path);
					resultCode = 1;
				}
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
				{
					Debug.Log("Yodo1U3diCloud.loadToCloud: " + e.Message);
					resultCode = 0;
				}
			}
			Debug.Log("Yodo1U3diCloud.loadToCloud: " + saveName + " result " + resultCode);
			if (callback == null && receiver != null)
			{
				callback = receiver.Yodo1U3dSDKCallBackResult;
			}
			if (callback != null)
			{
				callback(resultCode, saveName, value);
			}
		}
	}

	public static class Yodo1U3dRecordVideo
	{
		public static void BeginRecordVideo()
		{
			Debug.Log("Yodo1U3dRecordVideo.BeginRecordVideo");
		}
	}
}
