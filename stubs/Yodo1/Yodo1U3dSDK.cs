// Plain stand-in for the Yodo1 U3d SDK (its callback hub, constants and data types), used so the game's code can run on .NET.
using System.Collections.Generic;
using UnityEngine;

namespace Yodo1U3d
{
	public static class Yodo1U3dConstants
	{
		public enum AdEvent
		{
			AdEventClose,
			AdEventFinish,
			AdEventDisplay,
		}

		public enum PayStatus
		{
			PayFailed,
			PaySuccess,
			PayRestored,
		}

		/// <summary>Which billing route a purchase goes through; this stand-in has only the store's own.</summary>
		public enum PayType
		{
			PayTypeChannel,
		}

		/// <summary>The social network a share went to (src only names the type).</summary>
		public enum Yodo1SNSType
		{
			Yodo1SNSTypeNone,
		}
	}

	/// <summary>
	/// Holds the delegates the game registers; the other Yodo1 classes answer through them,
	/// synchronously, before their call returns, except a restore, answered on a later frame.
	/// </summary>
	public class Yodo1U3dSDK : MonoBehaviour
	{
		public delegate void RewardVideoDelegate(Yodo1U3dConstants.AdEvent adEvent, int reward);
		public delegate void InterstitialAdDelegate(Yodo1U3dConstants.AdEvent adEvent);
		public delegate void ShareDelegate(bool result, Yodo1U3dConstants.Yodo1SNSType shareType);
		/// <summary>resultCode: 1 signed in, 2 cancelled, 0 failed.</summary>
		public delegate void LoginDelegate(int resultCode, Yodo1U3dUser user);
		public delegate void LogoutDelegate(int resultCode);
		public delegate void GameCenterLoginStatusDelegate(bool available);
		public delegate void ProductsDelegate(int resultCode, List<Yodo1U3dProductData> products);
		public delegate void PurchaseDelegate(Yodo1U3dConstants.PayStatus status, string orderId, string productId, Yodo1U3dConstants.PayType payType);
		/// <summary>resultCode: 1 value found, 2 nothing saved under that name, 0 failed.</summary>
		public delegate void ICloudGetValueDelegate(int resultCode, string saveName, string saveValue);

		internal static RewardVideoDelegate rewardVideo;
		internal static LoginDelegate login;
		internal static LogoutDelegate logout;
		internal static ProductsDelegate requestProductsInfo;
		internal static PurchaseDelegate purchase;
		internal static ProductsDelegate restorePurchases;
		internal static ProductsDelegate lossOrderIdPurchases;
		internal static ICloudGetValueDelegate iCloudGetValue;

		static Yodo1U3dSDK shared;

		/// <summary>The SDK component in the scene; one is made if the game has not added it yet.</summary>
		public static Yodo1U3dSDK SharedInstance
		{
			get
			{
				if (shared == null)
				{
					shared = FindObjectOfType<Yodo1U3dSDK>();
					if (shared == null)
					{
						shared = new GameObject("Yodo1U3dSDK").AddComponent<Yodo1U3dSDK>();
					}
				}
				return shared;
			}
		}

		public Yodo1U3dConstants.PayType payType = Yodo1U3dConstants.PayType.PayTypeChannel;

		/// <summary>Receives a cloud value read by Yodo1U3diCloud.loadToCloud and passes it to the get-value delegate.</summary>
		public void Yodo1U3dSDKCallBackResult(int resultCode, string saveName, string saveValue)
		{
			if (iCloudGetValue != null)
			{
				iCloudGetValue(resultCode, saveName, saveValue);
			}
		}

		public static void setRewardVideoDelegate(RewardVideoDelegate action) { rewardVideo = action; }
		/// <summary>No interstitial ads, shares or Game Center here: these delegates are never called.</summary>
		public static void setInterstitialAdDelegate(InterstitialAdDelegate action) { }
		public static void setShareDelegate(ShareDelegate action) { }
		public static void setLoginDelegate(LoginDelegate action) { login = action; }
		public static void setLogoutDelegate(LogoutDelegate action) { logout = action; }
		public static void setGameCenterLoginStatusDelegate(GameCenterLoginStatusDelegate action) { }
		public static void setRequestProductsInfoDelegate(ProductsDelegate action) { requestProductsInfo = action; }
		public static void setPurchaseDelegate(PurchaseDelegate action) { purchase = action; }
		public static void setRestorePurchasesDelegate(ProductsDelegate action) { restorePurchases = action; }
		public static void setLossOrderIdPurchasesDelegate(ProductsDelegate action) { lossOrderIdPurchases = action; }
		public static void setiCloundGetValueDelegate(ICloudGetValueDelegate action) { iCloudGetValue = action; }
	}

	public class Yodo1U3dUser
	{
		public string PlayedId;

		public override string ToString() { return "Yodo1U3dUser(" + PlayedId + ")"; }
	}

	public class Yodo1U3dProductData
	{
		public string ProductId = string.Empty;
		public string Currency = string.Empty;
		public string PriceDisplay = string.Empty;
	}

	public class Yodo1U3dShareInfo
	{
		public string Title;
		public string Url;
		/// <summary>Path of the image file to share, or null.</summary>
		public string Image;
	}
}
