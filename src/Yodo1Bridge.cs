/*
 * Connects the game's managers to the Yodo1U3d SDK and KTPlay. It covers in-app purchases,
 * rewarded video ads, analytics, local notifications, sharing, sign-in with leaderboards,
 * achievements and cloud saves, and KTPlay community features. A single persistent Yodo1Bridge
 * component holds all state, and the static methods reach it through Instance, which creates it on
 * first use. InitSDK must run first: it registers the SDK delegates that answer asynchronous
 * requests, and until it sets inited many public calls return without acting. Requests park a
 * one-shot callback in a field that the matching delegate invokes and then clears. Offline scores,
 * achievements and received social rewards are queued in SaveManager config groups and applied
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yodo1U3d;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;

#pragma warning disable 618

public class Yodo1Bridge : MonoBehaviour
{
	/// <summary>
	/// Fixed save-slot name used by both SaveGameToCloud and LoadGameFromCloud, so a load reads
	/// back whatever the last save wrote.
	/// </summary>
	private const string CLOUD_SAVEDATA_NAME = "DefaultCloudData";
	/// <summary>
	/// Static and set only at the very end of InitSDK; the guarded public methods treat false as
	/// "do nothing" and return false or nothing.
	/// </summary>
	private static bool inited = false;
	/// <summary>
	/// Filled by the products-info delegate and keyed by the store product id exactly as the SDK
	/// returns it; GetProductPrice looks entries up with the "iap_" prefix added.
	/// </summary>
	private Dictionary<string, Yodo1U3dProductData> productDic = new Dictionary<string, Yodo1U3dProductData>();
	/// <summary>
	/// Number of retries already scheduled after the store answered without currency data; retries
	/// stop once it reaches 3.
	/// </summary>
	private int productRequestCounter = 0;
	/// <summary>
	/// One pending rewarded-video callback at a time. ShowVideoAd overwrites it, and the reward
	/// delegate invokes it once and then nulls it.
	/// </summary>
	private System.Action<bool> videoAdCallback;
	/// <summary>
	/// Slot read and cleared by the interstitial delegate on any event; it is passed true only for
	/// a display event.
	/// </summary>
	private System.Action<bool> interstitialAdCallback;

	/// <summary>
	/// Cached file path of the last shared image, reused when the same Texture2D object is shared
	/// again so it is not encoded and written a second time.
	/// </summary>
	private string shareTexturePath = string.Empty;
	private Texture2D shareTexture;

	/// <summary>
	/// Mirrors the platform sign-in state from the login, logout and game-center delegates; it
	/// decides whether scores and achievements go live or are queued, and it gates cloud saves.
	/// </summary>
	private bool userIsSignedIn = false;
	/// <summary>
	/// Caller-supplied callback for UserLogin and UserLogout. Its first argument is the signed-in
	/// flag; its second is true only when the login delegate reports resultCode 2.
	/// </summary>
	private System.Action<bool, bool> userStateCallback;
	/// <summary>
	/// Save callback invoked by the delayed action in SaveGameToCloud, not by an SDK delegate.
	/// </summary>
	private System.Action<bool> userSaveCloudDataCallback;
	/// <summary>
	/// Load callback fed by the cloud get-value delegate, which clears it after every answer.
	/// </summary>
	private System.Action<bool, string> userLoadCloudDataCallback;

	/// <summary>
	/// Set by the KTAccountManager login callback in KTPlayLogin; stays false until that answer
	/// arrives.
	/// </summary>
	private bool ktIsLogin = false;
	/// <summary>
	/// Latest activity-status flag pushed by KTPlay, exposed through KTPlayHasNewMessage.
	/// </summary>
	private bool ktplayHasNewMessage = false;
	
	/// <summary>
	/// Keeps exactly one bridge alive: the first component to wake becomes _instance and any later
	/// one destroys its whole GameObject.
	/// </summary>
	void Awake()
	{
		// If we are awake and there wasn't an instance already..
		if (_instance == null)
		{
			// ..we become the one!
			_instance = this;
		}

		// If we are awake and this isn't the primary instance..
		if (_instance != this)
		{
			// ..destroy ourselves and return to not mess things up.
			if (Application.isPlaying)
			{
				// Destroy is deferred to the end of the frame during play; outside play mode only
				// DestroyImmediate takes effect, hence the split.
				Destroy(gameObject);
			}
			else
			{
				DestroyImmediate(gameObject);
			}
			return;
		}

		// Make sure we aren't destroyed when loading new scenes.
		if (transform.root == transform)
		{
			// Unity only keeps root GameObjects across scene loads, so a bridge nested under a
			// parent is not marked persistent here.
			DontDestroyOnLoad(this);
		}
	}

	private static Yodo1Bridge _instance = null;
	/// <summary>
	/// Lazily creates a "Yodo1 Bridge" GameObject when none exists. AddComponent runs Awake at
	/// once, which assigns the same component to _instance, so the assignment here agrees with it.
	/// </summary>
	public static Yodo1Bridge Instance
	{
		get
		{
			// If the instance is null..
			if (_instance == null)
			{
				// ..make one.
				_instance = (new GameObject("Yodo1 Bridge")).AddComponent<Yodo1Bridge>();
			}

			// Return the instance.
			return _instance;
		}
	}

	/// <summary>
	/// Must be called before the other static APIs. Order matters: the SDK delegates are registered
	/// first so responses to the calls that follow have handlers, and inited is set last.
	/// </summary>
	public static void InitSDK()
	{
		Log("InitSDK");

		// Init Yodo1 SDK
		Instance.InitYodo1SDK();

		// Adds the KTPlay components, registers KTPlay delegates and starts the device-id login.
		Instance.KTPlayInit();

		// Init Query Default Language
		Instance.ChangeLanguage(Singleton<InterfaceManager>.Instance.CurrentLanguage);

		// Events
		Singleton<InterfaceManager>.Instance.onLanguageChange += Instance.ChangeLanguage;
		// From now on, level changes reach UpdateUserLevel, which forwards them to analytics once
		// inited is true.
		Singleton<SaveManager>.Instance.onLevelChanged += Instance.UpdateUserLevel;

		// SaveData
		if (SaveGameToCloudAvailable)
		{
			// Runs only if a sign-in has already been reported by a delegate before this point,
			// since availability just mirrors userIsSignedIn.
			Singleton<SaveManager>.Instance.SyncData(null, true, true);
		}
		
		// Set after all setup, so calls made from inside the steps above still see inited as
		// false.
		inited = true;
	}
	
	//---

	//---
	// Yodo1 SDK
	//---
	
	private void InitYodo1SDK()
	{
		// Add Component
		if (GetComponent<Yodo1U3dSDK>() == null)
		{
			// Adds the SDK's receiver component only once, so a repeated init does not stack
			// duplicates; the delegates below are then registered on it.
			gameObject.AddComponent<Yodo1U3dSDK>();
		}

		// Register Object Name
		Yodo1BridgeAndroid.Init();

		// Submit User
		Yodo1U3dAccount.submitUser(new Yodo1U3dUser() { PlayedId = Yodo1U3dUtils.getDeviceId() });

		//---

		Yodo1U3dSDK.setRewardVideoDelegate ((Yodo1U3dConstants.AdEvent adEvent, int Reward) => {
			// Only the finish and close events settle the ad; any other event leaves nextAdvert
			// true, so the callback stays pending and audio stays muted.
			Log ("RewardVideoDelegate : " + adEvent + ", " + Reward);
			bool nextAdvert = true;
			bool sendCallback = true;
			switch (adEvent) {
			// Finish pays the reward: the callback gets true. If a close event follows, the slot
			// is already null and nothing fires twice.
			case Yodo1U3dConstants.AdEvent.AdEventFinish:
				sendCallback = true;
				nextAdvert = false;
				break;
			// Close without a prior finish reports false, meaning no reward.
			case Yodo1U3dConstants.AdEvent.AdEventClose:
				sendCallback = false;
				nextAdvert = false;
				break;
			}
			if (!nextAdvert) {
				// Undoes the mute applied in ShowVideoAd before the game regains control.
				Singleton<AudioManager>.Instance.SetMutedByAd(false);
				if (videoAdCallback != null) {
					videoAdCallback (sendCallback);
				}
				videoAdCallback = null;
			}
		});

		Yodo1U3dSDK.setInterstitialAdDelegate ((Yodo1U3dConstants.AdEvent adEvent) => {
			// Any interstitial event settles the pending callback, but only a display event
			// reports true.
			bool sendCallback = false;
			switch (adEvent) {
			case Yodo1U3dConstants.AdEvent.AdEventDisplay:
				sendCallback = true;
				break;
			}
			if (interstitialAdCallback != null) {
				interstitialAdCallback (sendCallback);
			}
			interstitialAdCallback = null;
		});

		Yodo1U3dSDK.setShareDelegate ((bool result, Yodo1U3dConstants.Yodo1SNSType shareType) => {
			if(result){
				Debug.Log("share success");
			}else{
				Debug.Log("share fail");
			}
		});

		// Kept in a local variable so the game-center status delegate can reuse it. resultCode 1
		// means signed in; any other value reports failure, with the second callback flag true
		// only for code 2. The callback is not cleared on that failure path.
		Yodo1U3dSDK.LoginDelegate loginDelegate = (int resultCode, Yodo1U3dUser user) => {
			Log("LoginDelegate : resultCode " + resultCode + ", user " + user);
			userIsSignedIn = resultCode == 1;
			if (!userIsSignedIn)
			{
				if (userStateCallback != null) {
					userStateCallback(userIsSignedIn, resultCode == 2);
				}
				return;
			}
			// Flushes scores and achievements queued while signed out, now that they can be posted
			// live.
			UpdateLeaderboardAndAchievement();
			if (SaveGameToCloudAvailable)
			{
				// Cloud sync is always attempted here, since SaveGameToCloudAvailable equals the
				// signed-in flag just set to true. The delay argument is 5 on the GooglePlay
				// channel and 0 elsewhere.
				float loadCloudDelay = 0f;
				if(Yodo1U3dUtils.GetPublishChannelCode() == "GooglePlay"){
					loadCloudDelay = 5f;
				}
				// The user callback runs only after SyncData reports back, so callers see the
				// cloud data already merged.
				CoAnimator.Callback(() => {
					Singleton<SaveManager>.Instance.SyncData((result) => {
						if (userStateCallback != null) {
							userStateCallback(userIsSignedIn, false);
						}
						userStateCallback = null;
					}, true, true);
				}, loadCloudDelay);
			}
			else
			{
				if (userStateCallback != null) {
					userStateCallback(userIsSignedIn, false);
				}
				userStateCallback = null;
			}
		};
		Yodo1U3dSDK.setLoginDelegate(loginDelegate);

		// Any logout result clears the signed-in flag and reports (false, false) to the pending
		// callback.
		Yodo1U3dSDK.LogoutDelegate logoutDelegate = (int resultCode) => {
			Log("LogoutDelegate : resultCode " + resultCode);
			userIsSignedIn = false;
			if (userStateCallback != null) {
				userStateCallback(userIsSignedIn, false);
			}
			userStateCallback = null;
		};
		Yodo1U3dSDK.setLogoutDelegate(logoutDelegate);

		// Game-center availability is turned into the ordinary login or logout path, with a null
		// user and resultCode 1.
		Yodo1U3dSDK.setGameCenterLoginStatusDelegate((available) => {
			Log("GameCenterLoginStatusDelegate : " + available);
			userIsSignedIn = available;
			if (available)
			{
				loginDelegate.Invoke(1, null);
			}
			else
			{
				logoutDelegate.Invoke(1);
			}
		});

		// Stores product data when the store returns a usable list; an empty or null list is only
		// logged.
		Yodo1U3dSDK.setRequestProductsInfoDelegate ((resultCode, products) => {	
			if (products != null && products.Count > 0) {

				// check other product price
				if (products [0].Currency == string.Empty) {
					Log ("RequestProductsInfoDelegate : store is not ready", true);
					if (productRequestCounter < 3) {
						CoAnimator.Callback(() => {
							Yodo1U3dPayment.requestProductsData();
							// The counter increases only when the delayed request actually runs,
							// so the next delay uses the updated value.
							productRequestCounter += 1;
						}, productRequestCounter * 5 + 5);
					}
					return;
				}

				Log ("RequestProductsInfoDelegate : resultCode " + resultCode + ", products " + products.Count);
				foreach (Yodo1U3dProductData product in products) {
					productDic.Add(product.ProductId, product);
				}
			} else {
				Log("RequestProductsInfoDelegate : resultCode " + resultCode);
			}
		});
		
		//---
		// product
		//---
		Yodo1U3dSDK.setPurchaseDelegate((status, orderId, productId, payType) => {
			// Results arrive with the "iap_" store prefix that Purchase added; it is stripped to
			// recover the game's own product id.
			Log("PurchaseDelegate : status " + status + ", orderId " + orderId + ", productId " + productId + ", payType " + payType);
			productId = productId.Replace("iap_", string.Empty);
			
			// The hero id falls back in three steps. It is the purchase package's id if one
			// matches, else the id of a Player whose localizationID equals the product id, else
			// the bare product id itself.
			string heroId = productId.Replace("iap_", string.Empty);
			PurchasePackage purchasePackage = Singleton<SaveManager>.Instance.GetPurchasePackage(productId);
			if (purchasePackage != null) {
				heroId = purchasePackage.id;
			} else {
				Player player = ResourcesManager.GetAllPlayers().Where(x => x.localizationID == productId).FirstOrDefault();
				if (player != null) {
					heroId = player.id;
				}
			}
			
			// Success and restore both grant the item, and then sendGoods confirms the order with
			// the SDK. Every other status reports failure to onPurchaseResult when a listener is
			// attached.
			if (status == Yodo1U3dConstants.PayStatus.PaySuccess || status == Yodo1U3dConstants.PayStatus.PayRestored) {
				Singleton<CollusionManager>.Instance.CompletePurchase(heroId, HeroPurchaseLocation.Unknown);
				
				Yodo1U3dPayment.sendGoods(orderId);
			} else {
				if (Singleton<CollusionManager>.Instance.onPurchaseResult != null) Singleton<CollusionManager>.Instance.onPurchaseResult(heroId, false);
			}
			// Clears the waiting overlay that Purchase showed, whatever the outcome.
			Singleton<InterfaceManager>.Instance.ShowWaiting(false);
		});
		
		// A null or empty restore list shows the failure toast; otherwise every returned product
		// is granted, then the success toast is shown.
		Yodo1U3dSDK.setRestorePurchasesDelegate((resultCode, products) => {
			Log("RestorePurchasesDelegate : resultCode " + resultCode + ", products " + (products != null ? products.Count : 0));
			if (products == null || products.Count == 0) {
				ShowToast(Singleton<InterfaceManager>.Instance.GetLocalizedString("options_restore_failure"));
				Singleton<InterfaceManager>.Instance.ShowWaiting(false);
			} else {
				foreach (Yodo1U3dProductData product in products) {
					string productId = product.ProductId.Replace ("iap_", string.Empty);
					
					// Unlike the purchase delegate, the fallback here is an empty id when neither
					// a package nor a Player matches.
					string heroId = string.Empty;
					PurchasePackage purchasePackage = Singleton<SaveManager>.Instance.GetPurchasePackage(productId);
					if (purchasePackage != null) {
						heroId = purchasePackage.id;
					} else {
						Player player = ResourcesManager.GetAllPlayers().Where(x => x.localizationID == productId).FirstOrDefault();
						if (player != null) {
							heroId = player.id;
						}
					}
					
					Singleton<CollusionManager>.Instance.CompletePurchase(heroId, HeroPurchaseLocation.Unknown);
				}
				Singleton<InterfaceManager>.Instance.ShowWaiting(false);
				
				ShowToast(Singleton<InterfaceManager>.Instance.GetLocalizedString("options_restore_success"));
			}
		});

		// Out-of-order purchases found by QueryLossOrder are only logged here, and no item is
		// granted.
		Yodo1U3dSDK.setLossOrderIdPurchasesDelegate((resultCode, products) => {
			if (products != null) {
				Log("LossOrderIdPurchasesDelegate : resultCode " + resultCode + ", products " + products.Count);
				foreach (Yodo1U3dProductData product in products) {
					Log("LossOrderIdPurchasesDelegate : " + product.ProductId);
				}
			} else {
				Log("LossOrderIdPurchasesDelegate : resultCode " + resultCode);
			}
		});

		// save data
		Yodo1U3dSDK.setiCloundGetValueDelegate((resultCode, saveName, saveValue) => {
			Log("CloudGetValueDelegate : resultCode " + resultCode + ", saveName " + saveName + ", saveValue " + saveValue);
			if (userLoadCloudDataCallback != null) {
				// resultCode 2 counts as success with empty data. 0 is failure with empty data,
				// and any other code is success carrying saveValue.
				if (resultCode == 2) {
					userLoadCloudDataCallback(true, string.Empty);
				} else {
					userLoadCloudDataCallback(resultCode != 0, resultCode != 0 ? saveValue : string.Empty);
				}
			}
			userLoadCloudDataCallback = null;
		});

		//---

		CoAnimator.Callback(() => {
			// The first product request is delayed 5 seconds; the retry logic in the products
			// delegate takes over if the store is not ready.
			Yodo1U3dPayment.requestProductsData();
		}, 5f);
		// Query Out Of Order Purchase
		Yodo1U3dPayment.QueryLossOrder();
	}
	
	// store
	
	public static bool IsPlatformStoreReady {
		// Becomes true once any product data has been stored, which happens only after a response
		// that included currency information.
		get {
			return Instance.productDic.Count > 0;
		}
	}

	public static bool PlatformStorePurchasesAllowed {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// The game-side id is prefixed with "iap_" for the store, and the purchase delegate strips it
	/// again. The waiting overlay stays up until that delegate or the restore delegate hides it.
	/// </summary>
	public static void Purchase(string productId)
	{
		Log("Purchase : " + productId + ", " + GetProductPrice(productId));
		Singleton<InterfaceManager>.Instance.ShowWaiting(true);

		Yodo1U3dPayment.purchase("iap_" + productId, Yodo1U3dSDK.SharedInstance.payType);
	}
	
	public static void RestorePurchases()
	{
		Log("RestorePurchases");
		
		// Shows the waiting overlay, which the restore delegate clears on both its empty and
		// non-empty paths.
		Yodo1U3dPayment.restorePurchases();

		Singleton<InterfaceManager>.Instance.ShowWaiting(true);
	}
	
	/// <summary>
	/// The price falls back in three steps: the store's display string when product data for "iap_"
	/// plus the id exists, else the package's defaultPrice, else a fixed "$0.99".
	/// </summary>
	public static string GetProductPrice(string productId)
	{
		string result = "$0.99";
		PurchasePackage package = Singleton<SaveManager>.Instance.GetPurchasePackage(productId);
		if (package != null) {
			result = package.defaultPrice;
		}
		if (Instance.productDic.ContainsKey("iap_" + productId)) {
			Yodo1U3dProductData ylData = Instance.productDic["iap_" + productId];
			return ylData == null ? result : ylData.PriceDisplay;
		}
		return result;
	}
	
	// video ad
	
	public static bool IsVideoAdReady {
		// Returns false before InitSDK completes, so ShowVideoAd then fails immediately.
		get {
			if (!inited) {
				return false;
			}
			return Yodo1U3dAdvert.HasVideoAd();
		}
	}
	
	/// <summary>
	/// When no ad is ready the callback gets false at once. Otherwise it is stored, audio is muted,
	/// and the reward delegate later reports the result and unmutes.
	/// </summary>
	public static void ShowVideoAd(System.Action<bool> callback)
	{
		if (IsVideoAdReady) {
			Instance.videoAdCallback = callback;
			
			Singleton<AudioManager>.Instance.SetMutedByAd(true);

			Yodo1U3dAdvert.showRewardVideo();
		} else {
			if (callback != null) {
				callback (false);
			}
		}
	}
	
	// interstitial ad
	
	public static bool IsInterstitialAdReady {
		get {
			return false;
		}
	}
	
	public static void ShowInterstitialAd(GamePosition pos, System.Action<bool> callback = null)
	{
	}
	
	public static bool IsTicketInterstitialAdLoaded()
	{
		return false;
	}
	
	public static void ShowTicketInterstitialAd()
	{
	}
	
	// offer wall

	public static bool IsOfferwallReady() {
		return false;
	}

	public static void ShowOfferwall() {
	}
	
	// analytics
	
	void UpdateUserLevel(int level)
	{
		// Forwards level changes from SaveManager.onLevelChanged once InitSDK has finished.
		if (!inited) {
			return;
		}
		Log("UpdateUserLevel : " + level);
		
		Yodo1U3dAnalytics.setPlayerLevel((long) level);
	}
	
	/// <summary>
	/// Builds the event name from the enum name plus eventData with its underscores removed and its
	/// first letter upper-cased. For example, eventData "first_win" becomes "Firstwin" and is
	/// appended; null data, or data made only of underscores, adds nothing.
	/// </summary>
	public static void AnalyticsEvent(AnalyticsType eventName, string eventData = null)
	{
		if (!inited) {
			return;
		}
		string eventCombineName = eventName.ToString();
		if (eventData != null && eventData.Replace("_", string.Empty).Length > 0) {
			eventData = eventData.Replace("_", string.Empty);
			eventCombineName = eventCombineName + eventData.Substring(0, 1).ToUpper() + eventData.Substring(1);
		}
		AnalyticsEvent(eventCombineName);
	}
	
	/// <summary>
	/// Sends the name and optional parameters to the SDK's custom event unchanged.
	/// </summary>
	public static void AnalyticsEvent(string eventName, Dictionary<string, string> eventData = null)
	{
		if (!inited) {
			return;
		}
		Log("AnalyticsEvent : " + eventName);
		
		Yodo1U3dAnalytics.customEvent(eventName, eventData);
	}
	
	/// <summary>
	/// subType is normalised like the event suffix above, so "daily_bonus" becomes "Dailybonus".
	/// The last argument is the enum's integer value minus 43 plus 1, so an enum value of 43 sends
	/// 1.
	/// </summary>
	public static void AnalyticsReward(double coin, AnalyticsType currencyType, string subType = null)
	{
		if (!inited) {
			return;
		}
		Log("AnalyticsReward");
		
		if (subType == null) {
			subType = string.Empty;
		}
		if (subType.Replace("_", string.Empty).Length > 0) {
			subType = subType.Replace("_", string.Empty);
			subType = subType.Substring(0, 1).ToUpper() + subType.Substring(1);
		}
		
		Yodo1U3dAnalytics.onGameReward (coin, currencyType.ToString() + subType, (int)currencyType - 43 + 1);
	}
	
	/// <summary>
	/// Reports a game-currency purchase using the enum name as the currency label.
	/// </summary>
	public static void AnalyticsPurchase(AnalyticsType currencyType, int itemNumber, double coin)
	{
		if (!inited) {
			return;
		}
		
		Log("AnalyticsPurchase : " + currencyType);
		Log("AnalyticsPurchase");
		
		Yodo1U3dAnalytics.onPurchanseGamecoin (currencyType.ToString(), itemNumber, coin);
	}
	
	/// <summary>
	/// Reports an item use with the enum name as the currency label.
	/// </summary>
	public static void AnalyticsUse(AnalyticsType currencyType, int itemNumber, double coin)
	{
		if (!inited) {
			return;
		}
		Log("AnalyticsUse : " + currencyType);
		
		Yodo1U3dAnalytics.onUseItem(currencyType.ToString(), itemNumber, coin);
	}
	
	/// <summary>
	/// Mission ids carry a "tutorial_" or "normal_" prefix depending on whether the tutorial is
	/// running, so level 3 becomes "normal_3" outside the tutorial. Statuses other than the three
	/// handled are ignored.
	/// </summary>
	public static void AnalyticsMission(int level, AnalyticsMissionStatus status)
	{
		if (!inited) {
			return;
		}

		string missionId = (TutorialManager.IsTutorialInProgress ? "tutorial_" : "normal_") + level;
		Log("AnalyticsMission : " + missionId + ", " + status);
		
		switch (status) {
		case AnalyticsMissionStatus.MissionBegin:
			Yodo1U3dAnalytics.missionBegin(missionId);
			break;
		case AnalyticsMissionStatus.MissionCompleted:
			Yodo1U3dAnalytics.missionCompleted(missionId);
			break;
		case AnalyticsMissionStatus.MissionFailed:
			Yodo1U3dAnalytics.missionFailed(missionId);
			break;
		}
	}
	
	// notifications

	public static bool NotificationSupport {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// Notification ids run from 1 up to the stored "count" value, so with count 4 it cancels ids
	/// 4, 3, 2 and 1. The counter is then reset to "0", even when the stored value did not parse.
	/// </summary>
	public static void CancelAllNotification()
	{
		if(!inited){
			return;
		}
		Log("CancelAllNotification");
		
		string numStr = Singleton<SaveManager>.Instance.getConfig("count", "SendNotification");
		int num = 0;
		if (int.TryParse (numStr, out num)) {
			for (int i = num; i > 0; i--) {
				Yodo1LocalPushNotification.CancelNotification(i.ToString(), i);
			}
		}
		Singleton<SaveManager>.Instance.setConfig("count", "0", "SendNotification");
	}

	/// <summary>
	/// Each notification takes the next id from the stored counter and is scheduled as a delay in
	/// seconds from now. A date 90 minutes ahead gives 5400. A date that is not in the future is
	/// only logged, and the counter is left unchanged.
	/// </summary>
	public static void SendNotification(string content, System.DateTime date)
	{
		if(!inited){
			return;
		}
		Log("SendNotification : " + content + ", " + date);

		if(NotificationSupport){
			if(date.CompareTo(System.DateTime.Now) > 0){
				string title = Singleton<InterfaceManager>.Instance.GetLocalizedString("rentenor_dungeon");

				System.TimeSpan ts = date - System.DateTime.Now;

				string numStr = Singleton<SaveManager>.Instance.getConfig("count", "SendNotification");
				int num = 0;
				// An unparsable or missing counter leaves num at 0, so the first notification gets
				// id 1.
				int.TryParse(numStr, out num);
				num += 1;
				numStr = num.ToString();
				Yodo1LocalPushNotification.PushNotification(numStr, num, (long) ts.TotalSeconds, title, content);
				Singleton<SaveManager>.Instance.setConfig("count", numStr, "SendNotification");
			}else{
				Log ("SendNotification : error local time, " + content + ", " + date, true);
			}
		}
	}
	
	// social share

	public static void OpenShareDialog(string shareText, Texture2D texture = null, RectTransform rect = null)
	{
		// Without a texture it shares text plus the store URL. With a texture it shares the image
		// file, either from the path cached for that exact texture object or after SaveTexture2D
		// writes a PNG, which makes the share asynchronous.
		if(!inited){
			return;
		}
		Log("OpenShareDialog : " + shareText);
		
		string title = Singleton<InterfaceManager>.Instance.GetLocalizedString("rentenor_dungeon");
		
		Yodo1U3dShareInfo info = new Yodo1U3dShareInfo();
		info.Title = shareText;
		info.Url = StoreURL();
		
		if (texture == null) {
			info.Image = null;
			Yodo1BridgeAndroid.RunAndroidMethod("shareMessage", new object[]{ title, title, shareText + "\n" + StoreURL() });
		} else {
			if(Instance.shareTexture == texture && Instance.shareTexturePath != string.Empty){
				info.Image = Instance.shareTexturePath;
				Yodo1BridgeAndroid.RunAndroidMethod("shareMessageWithImage", new object[]{ title, title, shareText + "\n" + StoreURL(), Instance.shareTexturePath });
			}else{
				Instance.StartCoroutine(Instance.SaveTexture2D(texture, false, (path) => {
					// The path is cached only after the file write completes, so a second share
					// during the write encodes the texture again.
					Instance.shareTexture = texture;
					Instance.shareTexturePath = path;

					info.Image = Instance.shareTexturePath;
					Yodo1BridgeAndroid.RunAndroidMethod("shareMessageWithImage", new object[]{ title, title, shareText + "\n" + StoreURL(), Instance.shareTexturePath });
				}));
			}
		}
	}

	/// <summary>
	/// Only the GooglePlay channel has a store URL; other channels get an empty string, which share
	/// and review calls pass along as is.
	/// </summary>
	public static string StoreURL() {
		switch (Yodo1U3dUtils.GetPublishChannelCode()) {
		case "GooglePlay":
			return "https://play.google.com/store/apps/details?id=com.yodo1.lootydungeon";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Opens the review page at StoreURL once the SDK is initialised.
	/// </summary>
	public static void RateGame()
	{
		if(!inited){
			return;
		}
		Log("RateGame");

		Yodo1U3dUtils.openReviewPage(StoreURL());
	}

	/// <summary>
	/// Applies rewards queued under the "OnSocialReward" config group, where each value is JSON
	/// with "type", "tag" and "count". Gold adds coins, behind a confirmation dialog for offerwall
	/// rewards outside the tutorial. A tag starting with the lower-cased Player name unlocks the
	/// Player whose localizationID equals the whole tag.
	/// </summary>
	public static void SocialRewardApply(){
		Dictionary<string, string> socialRewards = Singleton<SaveManager>.Instance.getConfigGroup("OnSocialReward");
		if(socialRewards != null && socialRewards.Count > 0){
			Log("SocialRewardApply : " + socialRewards.Count);
			foreach (KeyValuePair<string, string> rewardPair in socialRewards) {
				string rawStr = rewardPair.Value;
				// Each entry is parsed inside its own try, so malformed JSON or missing keys only
				// log and the loop moves on to the next reward.
				try {
					JObject o = (JObject)JsonConvert.DeserializeObject(rawStr);
					string rewardSDK = o["type"].Value<string>().ToLower();
					string rewardType = o["tag"].Value<string>().ToLower();
					int rewardCount = o["count"].Value<int>();
					
					if (rewardType == RewardType.Gold.ToString().ToLower()) {
						if (rewardSDK == "offerwall") {
							// During the tutorial an offerwall gold reward shows no dialog and
							// adds no coins; the group is still cleared below.
							if (!TutorialManager.IsTutorialInProgress){
								Singleton<InterfaceManager>.Instance.ShowNoticeDialog(string.Format(Singleton<InterfaceManager>.Instance.GetLocalizedString("offerwall_text"), rewardCount), () => {
									Singleton<InterfaceManager>.Instance.SpawnAnimation(InterfaceSpawnActionType.Frenzy, InterfaceSpawnIconType.Coin, rewardCount);
									Singleton<SaveManager>.Instance.AddCoins(rewardCount, CoinSourceReason.SocialReward, rewardSDK);
									Singleton<InterfaceManager>.Instance.HideDialog(false);
								});
							}
						} else {
							Singleton<SaveManager>.Instance.AddCoins(rewardCount, CoinSourceReason.SocialReward, rewardSDK);
						}
					} else {
						if(rewardType.IndexOf(RewardType.Player.ToString().ToLower()) == 0){
							Player player = ResourcesManager.GetAllPlayers().Where(x => x.localizationID == rewardType).FirstOrDefault();
							if(player){
								// Player rewards unlock one character however large the count is;
								// a larger count is only logged.
								if(rewardCount > 1){
									Log ("OnSocialReward : Only One Player Received, " + player.localizationID);
								}
								PlayerUnlockResult result = Singleton<SaveManager>.Instance.UnlockSpecificCharacter(player.id);
								bool isNew = false;
								switch(result.type){
								case PlayerUnlockResultType.NewCharacterUnlocked:
									isNew = true;
									break;
								case PlayerUnlockResultType.OldCharacterUnlocked:
									isNew = false;
									break;
								default:
									Log ("OnSocialReward : Unable to Unlock Player " + rewardType, true);
									// An unexpected unlock result skips the special-hero flags and
									// the unlock screen for this entry.
									continue;
								}

								if (Singleton<SaveManager>.Instance.IsSpecialHero(player.id)) {
									PurchasePackage package = Singleton<SaveManager>.Instance.GetPurchasePackage(player.id);
									// For special heroes, the matching purchase package is flagged
									// as purchased and rewarded.
									if(package != null){
										package.purchased = true;
										package.rewarded = true;
									}
								}

								Singleton<InterfaceManager>.Instance.TransitionToCharacterUnlock(player.id, isNew);
							}else{
								Log ("OnSocialReward : Unhandle Player " + rewardType, true);
							}
						}else{
							Log ("OnSocialReward : Unhandle Type " + rewardType);
						}
					}
				} catch (System.Exception e) {
					Log("OnSocialReward : " + e.Message, true);
				}
			}
			// The whole group is cleared after the loop, whatever happened to each entry.
			Singleton<SaveManager>.Instance.setConfigGroup("OnSocialReward", null);
		}
	}
	
	// user/game center
	
	public static bool UserIsSignedIn()
	{
		// Returns the flag kept by the sign-in delegates; it may still be false right after
		// InitSDK.
		return Instance.userIsSignedIn;
	}
	
	/// <summary>
	/// Stores the callback that the login delegate will answer; a second call before the answer
	/// replaces the first callback.
	/// </summary>
	public static void UserLogin(System.Action<bool, bool> userStateCallback)
	{
		if(!inited){
			return;
		}
		Log("UserLogin");
		Instance.userStateCallback = userStateCallback;
		Yodo1U3dAccount.login(2, null);
	}
	
	/// <summary>
	/// The logout delegate answers the stored callback with (false, false).
	/// </summary>
	public static void UserLogout(System.Action<bool, bool> userStateCallback)
	{
		if(!inited){
			return;
		}
		Log("UserLogout");
		Instance.userStateCallback = userStateCallback;
		Yodo1U3dAccount.logout();
	}
	
	// record

	public static bool RecordingVideo()
	{
		// Returns true only when InitSDK has run and the Android side reports recording support,
		// in which case recording has been started.
		if(!inited){
			return false;
		}
		if(RecordingSupport){
			Yodo1U3dRecordVideo.BeginRecordVideo();
			return true;
		}
		return false;
	}
	
	// score
	
	public static void UpdateScore(long score, Player player = null)
	{
		// When signed in, the score goes straight to the leaderboard. Otherwise only the best
		// score is kept per leaderboard id: a stored "120" and a new 100 keep 120. Without a
		// player the Total leaderboard name is used, mapped to the Google Play id.
		if(!inited){
			return;
		}
		if (LeaderboardAvailable)
		{
			Log("UpdateScore");
			string leaderBoardID = player == null ? LeaderboardType.Total.ToString() : player.localizationID;
			leaderBoardID = Yodo1BridgeAndroid.LeaderboardGooglePlay(leaderBoardID);
			if (Instance.userIsSignedIn)
			{
				Yodo1U3dLeaderboard.updateScore(leaderBoardID, score);
			}
			else
			{
				long highScore = 0;
				// A missing or unparsable stored value leaves highScore at 0, so any positive
				// score replaces it.
				long.TryParse(Singleton<SaveManager>.Instance.getConfig(leaderBoardID, "UpdateScore"), out highScore);
				if (highScore < score)
				{
					highScore = score;
				}
				Singleton<SaveManager>.Instance.setConfig(leaderBoardID, highScore + string.Empty, "UpdateScore");
			}
		}
	}
	
	public static void OpenLeaderboard(Player player = null)
	{
		if(!inited){
			return;
		}
		// The player argument does not select a board; the SDK's general leaderboard view is
		// opened.
		if (LeaderboardAvailable)
		{
			Log("OpenLeaderboard");
			Yodo1U3dLeaderboard.leaderboardsOpen();
		}
	}
	
	// achievement
	
	public static void OpenAchievement()
	{
		// Opens the SDK achievement view once initialised.
		if(!inited){
			return;
		}
		if (AchievementAvailable)
		{
			Log("OpenAchievement");
			Yodo1U3dAchievement.achievementsOpen();
		}
	}
	
	/// <summary>
	/// The achievement id comes from the Google Play mapping for the type. When signed out, "-1" is
	/// stored under that id and posted later by UpdateLeaderboardAndAchievement.
	/// </summary>
	public static void UnlockAchievementStep(AchievementType type)
	{
		if(!inited){
			return;
		}
		if (AchievementAvailable)
		{
			Log("UnlockAchievementStep");

			string achievementID = type.ToString();
			achievementID = Yodo1BridgeAndroid.AchievementGooglePlay(type);
			if (Instance.userIsSignedIn)
			{
				Yodo1U3dAchievement.achievementsUnlock(achievementID);
			}
			else
			{
				Singleton<SaveManager>.Instance.setConfig(achievementID, "-1", "UnlockAchievementStep");
			}
		}
	}
	
	/// <summary>
	/// Posts queued offline scores and achievements, then clears each group. If a call inside
	/// either loop throws, the catch logs it and that group is not cleared, so its entries remain
	/// for a later flush.
	/// </summary>
	public static void UpdateLeaderboardAndAchievement()
	{
		if(!inited){
			return;
		}
		Log("UpdateLeaderboardAndAchievement");
		try {
			Dictionary<string, string> lScores = Singleton<SaveManager>.Instance.getConfigGroup("UpdateScore");
			if (lScores != null) {
				foreach (KeyValuePair<string, string> lScorePair in lScores) {
					long lScore = 0;
					if (long.TryParse(lScorePair.Value, out lScore)) {
						Yodo1U3dLeaderboard.updateScore(lScorePair.Key, lScore);
					}
				}
				Singleton<SaveManager>.Instance.setConfigGroup("UpdateScore", null);
			}
		} catch (System.Exception e) {
			Log(e.StackTrace, true);
		}
		try {
			Dictionary<string, string> achivements = Singleton<SaveManager>.Instance.getConfigGroup("UnlockAchievementStep");
			if (achivements != null) {
				foreach (KeyValuePair<string, string> achivementPair in achivements) {
					int ach = 0;
					// Any integer value, including the "-1" marker written by
					// UnlockAchievementStep, triggers an unlock; unparsable values are skipped but
					// still cleared.
					if (int.TryParse (achivementPair.Value, out ach)) {
						Yodo1U3dAchievement.achievementsUnlock(achivementPair.Key);
					}
				}
				Singleton<SaveManager>.Instance.setConfigGroup("UnlockAchievementStep", null);
			}
		} catch (System.Exception e) {
			Log(e.StackTrace, true);
		}
	}
	
	// save to google drive
	
	public static bool PlatformGameCenterSupport {
		get {
			return true;
		}
	}
	
	public static bool LeaderboardAvailable {
		get {
			return true;
		}
	}
	
	public static bool AchievementAvailable {
		get {
			return true;
		}
	}
	
	public static bool SaveGameToCloudAvailable {
		// Cloud saves depend solely on platform sign-in, so signing out disables both cloud save
		// and cloud load.
		get {
			return Instance.userIsSignedIn;
		}
	}
	
	/// <summary>
	/// The callback is not driven by an SDK answer: the delayed action passed to
	/// CoAnimator.Callback with delay 2 reports true and clears the slot. When signed out nothing
	/// is called, including the callback.
	/// </summary>
	public static void SaveGameToCloud(string value, System.Action<bool> callback)
	{
		if(!inited){
			return;
		}
		if(SaveGameToCloudAvailable){
			Log("SaveGameToCloud");
			Instance.userSaveCloudDataCallback = callback;
			Yodo1U3diCloud.saveToCloud(CLOUD_SAVEDATA_NAME, value);
			CoAnimator.Callback(() => {
				if (Instance.userSaveCloudDataCallback != null) {
					Instance.userSaveCloudDataCallback(true);
				}
				Instance.userSaveCloudDataCallback = null;
			}, 2);
		}
	}
	
	/// <summary>
	/// The result arrives through the cloud get-value delegate registered in InitYodo1SDK. When
	/// signed out or not initialised the callback is never invoked.
	/// </summary>
	public static void LoadGameFromCloud(System.Action<bool, string> callback)
	{
		if(!inited){
			return;
		}
		if(SaveGameToCloudAvailable){
			Log("LoadGameFromCloud");
			Instance.userLoadCloudDataCallback = callback;
			Yodo1U3diCloud.loadToCloud(CLOUD_SAVEDATA_NAME, Yodo1U3dSDK.SharedInstance, Yodo1U3dSDK.SharedInstance.Yodo1U3dSDKCallBackResult);
		}
	}
	
	// KTPlay
	
	public static bool KTPlaySupport {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// Reflects the KTAccountManager login result, which stays false until KTPlayLogin's callback
	/// arrives.
	/// </summary>
	public static bool KTPlayIsSignedIn () {
		if(KTPlaySupport){
			return Instance.ktIsLogin;
		}
		return false;
	}

	/// <summary>
	/// The KTPlay and KTAccountManager components are added together only when KTPlay is absent.
	/// Delegates are registered before KTPlayLogin so events during login are handled.
	/// </summary>
	private void KTPlayInit()
	{
		if (KTPlaySupport) {
			if (GetComponent<KTPlay>() == null) {
				gameObject.AddComponent<KTPlay>();
				gameObject.AddComponent<KTAccountManager>();
			}

			KTPlay.SetNotificationEnabled(false);

			// Deep links are ignored on the gameplay screen and during the tutorial. Store opens
			// character select and gacha opens the prize machine; package and leaderboard links do
			// nothing, and any other link is logged.
			KTPlay.SetDeepLinkDelegate ((linkScheme) => {
				Log ("OnSocialDeepLink : " + linkScheme);
				if (Singleton<InterfaceManager>.Instance.CurrentScreen.type == InterfaceScreenType.Gameplay || TutorialManager.IsTutorialInProgress) {
					Log ("OnSocialDeepLink : not shown");
					return ;
				}
				if (linkScheme == DeepLink.Store.ToString().ToLower()) {
					Singleton<InterfaceManager>.Instance.TransitionToScreenType (InterfaceScreenType.CharacterSelect);
				} else if (linkScheme == DeepLink.Package.ToString().ToLower()) {
					return;
				} else if (linkScheme == DeepLink.Gacha.ToString().ToLower()) {
					Singleton<InterfaceManager>.Instance.TransitionToScreenType (InterfaceScreenType.PrizeMachine);
				} else if (linkScheme != DeepLink.Leaderboard.ToString().ToLower()) {
					Log("OnSocialDeepLink : Unhandle Type " + linkScheme);
				}
			});

			KTPlay.SetViewDidAppearDelegate (() => {
				Singleton<AudioManager>.Instance.SetMutedByAd(true);
				// A time scale of 0 pauses gameplay while the KTPlay view covers it, and it is set
				// back to 1 when the view disappears.
				Time.timeScale = 0f;
			});

			KTPlay.SetViewDidDisappearDelegate (() => {
				Singleton<AudioManager>.Instance.SetMutedByAd(false);
				Time.timeScale = 1f;

				// Rewards dispatched while the view was open are applied only after the view
				// closes.
				SocialRewardApply();
			});

			KTPlay.SetActivityStatusChangedDelegate ((hasActivityStatus) => {
				ktplayHasNewMessage = hasActivityStatus;
			});

			// Each dispatched item is serialised as a SocialReward with type "ktplay" and its
			// typeId as tag, then queued under a random numeric key in "OnSocialReward" for
			// SocialRewardApply.
			KTPlay.SetDidDispatchRewardsDelegate ((_reward) => {
				ArrayList items = _reward.items;
				Log ("KTPlay.OnDispatchRewardsListener onDispatchRewards : " + items.Count);
				for (int i = 0; i < items.Count; i++){
					KTPlayRewardsItem rewardItem = (KTPlayRewardsItem) items[i];
					SocialReward reward = new SocialReward();
					reward.type = "ktplay";
					reward.tag = rewardItem.typeId;
					reward.name = rewardItem.name;
					reward.count = rewardItem.value;
					string jsonReward = JsonUtility.ToJson(reward);
					Singleton<SaveManager>.Instance.setConfig(UnityEngine.Random.value.ToString(), jsonReward, "OnSocialReward");
				}
			});

			KTPlayLogin();
		}
	}

	/// <summary>
	/// Logs into KTPlay with the device id as the game user id, and records success or failure in
	/// ktIsLogin when the callback fires.
	/// </summary>
	public static void KTPlayLogin () {
		if(KTPlaySupport){
			Log ("KTPlayLogin");

			string uniqueID = Yodo1U3dUtils.getDeviceId();

			KTAccountManager.LoginWithGameUser(uniqueID, (user, error) => {
				if (error == null) {
					Instance.ktIsLogin = true;
					Log ("KTPlayLogin : " + Instance.ktIsLogin + ", " + user.userId);
				} else {
					Instance.ktIsLogin = false;
					Log ("KTPlayLogin : " + Instance.ktIsLogin + ", " + error.description);
				}
			});
		}
	}

	public static bool KTPlayHasNewMessage {
		get {
			return KTPlaySupport && Instance.ktplayHasNewMessage;
		}
	}
	
	/// <summary>
	/// Enabled only outside the tutorial, when the "KTPlay" online parameter is "on", and when
	/// KTPlay itself reports enabled; an empty parameter falls back to false.
	/// </summary>
	public static bool KTPlayEnabled () {
		if(KTPlaySupport){
			Log ("KTPlayEnabled");
			
			if(TutorialManager.IsTutorialInProgress){
				return false;
			}

			if (GetOnlineParam("KTPlay", false)) {
				return KTPlay.IsEnabled();
			}
		}
		return false;
	}
	
	/// <summary>
	/// Shows the KTPlay view only when KTPlayEnabled passes.
	/// </summary>
	public static void KTPlayShow () {
		Log ("KTPlayShow");
		if(KTPlayEnabled()){
			KTPlay.Show();
		}
	}

	/// <summary>
	/// Notifications are forced off during the tutorial whatever the caller asks for.
	/// </summary>
	public static void KTPlaySetNotificationEnabled (bool enable)
	{
		if(KTPlaySupport){
			Log ("KTPlaySetNotificationEnabled : " + enable);
			
			if(TutorialManager.IsTutorialInProgress){
				enable = false;
			}

			KTPlay.SetNotificationEnabled(enable);
		}
	}

	/// <summary>
	/// Requests an interstitial notification for the lower-cased position name unless one is
	/// already available for it.
	/// </summary>
	public static void KTPlayRequestInterstialNotification (GamePosition position) {
		if(KTPlaySupport){
			string positionString = position.ToString().ToLower();
			Log ("KTPlayRRequestInterstialNotification" + positionString);
		
			if(!KTPlayEnabled()){
				Log ("ktplayRequestInterstialNotification : disabled");
				return;
			}
			
			if(!KTPlay.HasInterstitialNotification(positionString)){
				KTPlay.RequestInterstitialNotification(positionString);
			}
		}
	}
	
	/// <summary>
	/// The event callback only logs. No game state changes on appear, cancel or finish.
	/// </summary>
	public static void KTPlayShowInterstitialNotification (GamePosition position) {
		if(KTPlaySupport){
			if(TutorialManager.IsTutorialInProgress){
				return;
			}

			string positionString = position.ToString().ToLower();
			
			if(!KTPlayEnabled()){
				Log ("ktplayShowInterstitialNotification : disabled");
				return;
			}
			
			Log ("KTPlayShowInterstitialNotification" + positionString);

			KTPlay.ShowInterstitialNotification(positionString, (interstitialID, interstialNotificationEvent) => {
				Log ("ktplayShowInterstitialNotification onIntersitialNotificationEvent : " + interstitialID + " , " + interstialNotificationEvent);
				switch(interstialNotificationEvent) {
				case KTPlay.KTInterstialNotificationEvent.InterstitialNotificationWillAppear :
					break;
				case KTPlay.KTInterstialNotificationEvent.InterstitialNotificationDidCancel:
				case KTPlay.KTInterstialNotificationEvent.InterstitialNotificationDidFinish:
					break;
				}
			});
		}
	}

	/// <summary>
	/// Reads a string parameter through the Android bridge, where an empty result means unset and
	/// returns the default. When the default is a bool, only "on" counts as true; otherwise the
	/// string is cast to T, so T must be bool or string or the cast throws.
	/// </summary>
	public static T GetOnlineParam<T>(string name, T defaultValue){
		string result = string.Empty;
		result = Yodo1BridgeAndroid.RunAndroidMethodReturn<string>("getOnlineParam", string.Empty, new object[]{ name });
		if(result == string.Empty){
			return defaultValue;
		}
		if (defaultValue is bool) {
			return (T)(object) (result == "on");
		}
		return (T) (object) result;
	}
	
	// recording
	
	public static bool RecordingSupport {
		get {
			// Support is decided by the Android bridge on every read.
			return Yodo1BridgeAndroid.IsRecordVideoSupport();
		}
	}
	
	//---

	void ChangeLanguage (SystemLanguage language) {
		// Maps the game language to a KTPlay locale code: Chinese and Simplified Chinese give
		// "zh-CN", Traditional Chinese "zh-HK", Japanese "ja-JP", Korean "ko-KR", and everything
		// else "en-US".
		Log("ChangeLanguage");

		if(KTPlaySupport){
			string languageCode = "en-US";
			switch (language) {
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.Chinese:
				languageCode = "zh-CN";
				break;
			case SystemLanguage.ChineseTraditional:
				languageCode = "zh-HK";
				break;
			case SystemLanguage.Japanese:
				languageCode = "ja-JP";
				break;
			case SystemLanguage.Korean:
				languageCode = "ko-KR";
				break;
			default:
				languageCode = "en-US";
				break;
			}
			KTPlay.SetLanguage (languageCode, "en-US");
		}
	}
	
	//---

	// Yodo1 MoreGame

	public static bool IsMoreGameReady {
		get {
			// Readiness is the SDK's more-game switch, checked again on every read.
			return Yodo1U3dUtils.SwitchMoreGame();
		}
	}

	/// <summary>
	/// Opens the more-game view only when the SDK switch is on.
	/// </summary>
	public static void ShowMoreGame ()
	{
		if (IsMoreGameReady) {
			Yodo1U3dUtils.ShowMoreGame();
		}
	}
	
	// Yodo1 InGame Push
	public static bool IsCanShowInGamePush(){
		// True only when the online parameter is exactly "on"; an empty parameter gives false.
		return GetOnlineParam<bool>("isCanShowInGamePush", false);
	}
	
	public static string GetShowInGamePushText(){
		return GetOnlineParam<string>("showInGamePushText", string.Empty);
	}
	
	public static void ShowToast(string message)
	{
		Log("ShowToast : " + message);
		// The toast is shown by a native Android method called through the bridge.
		Yodo1BridgeAndroid.RunAndroidMethod("showToast", new object[]{ message });
	}
	
	//---
	
	public static void Log(string message, bool isError = false)
	{
		if (!Application.isPlaying) {
			return;
		}
	}

	//---

	public static string GetVersion () {
		// Returns the app version name reported by the SDK utilities.
		return Yodo1U3dUtils.getVersionName();
	}

	//---

	public static void quit(){
		Application.Quit();
	}

	// utility
	
	private IEnumerator SaveTexture2D(Texture2D texture, bool saveToJpg, System.Action<string> completionHandler)
	{
		// Encoding starts after the frame ends. The output is PNG or JPG at quality 95, written to
		// a fixed file name under persistentDataPath, so each save replaces the previous picture
		// of the same format.
		yield return new WaitForEndOfFrame();
		byte[] bytes = saveToJpg ? texture.EncodeToJPG(95) : texture.EncodeToPNG();
		string fileName = saveToJpg ? "picture.jpg" : "picture.png";
		string filePath = Path.Combine(Application.persistentDataPath, fileName);
		File.WriteAllBytes(filePath, bytes);
		// The size is in whole kilobytes using integer division, so 204800 bytes logs as 200KB.
		Log ("SaveTexture2D : " + texture.width + "x" + texture.height + ", " + (bytes.Count() / 1024) + "KB");
		// The handler receives the full file path and runs inside the coroutine after the write
		// finishes.
		completionHandler.Invoke(filePath);
	}
}
