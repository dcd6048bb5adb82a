/*
 * Connects game code to Yodo1Manager for rewarded video ads, in-app purchases, share dialogs and
 * leaderboards, and adds editor and cheat shortcuts around each of these. Ads use a cooldown clock
 * read from UnbiasedTime: ShowAd moves nextAdAvailableTime forward, and IsAdReady checks it. A
 * purchase starts in TryPurchase, which resolves the id either as a purchase package or as a hero.
 * CompletePurchase then unlocks the content and reports the outcome through onPurchaseResult.
 * Share snapshots are written into two reused 512x512 textures created in Start, and
 * SharedRecently reads the time of the last share.
 */
using UnityEngine;
using RentenorDungeon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

using UnityEngine.CrashLog;
using GameAnalyticsSDK;

//Handles in App Purchasing and Advertisements
public class CollusionManager : Singleton<CollusionManager>
{

	[Header("Version Number")]
	[SerializeField] 				  string versionNumber = "0.6 unreleased";

	[Header("Settings")]
	[SerializeField] 				  bool adsEnabledInProdction = true;

	/// <summary>
	/// After ShowAd hands an ad to the SDK, nextAdAvailableTime is set this many seconds ahead.
	/// With 60, an ad requested at time T keeps IsAdReady false until T+60s.
	/// </summary>
	[SerializeField] 				  float secondsBetweenAds = 60f;
	[SerializeField] 				  int coinsForAd = 150;
	/// <summary>
	/// Only exposes the configured reward amount; this class never grants the coins itself.
	/// </summary>
	public int AmountOfCoinsEarnedByWatchingAd{
		get{return coinsForAd;}
	}

	[Header("Debug")]
	[SerializeField]				  bool debug_adIsAlwaysReadyInEditor = false;
	[SerializeField]				  bool debug_appStoreAlwaysLoadedInEditor = false;
	[SerializeField]				  bool debug_alwaysAllowPurchasesInEditor = false;
	[SerializeField] 				  public string buildDate;

	public bool ProcessingAppStoreRequest { get; private set;}

	/// <summary>
	/// True for 30 minutes after OpenShareDialogForText last ran. Before any share, lastShareTime
	/// is DateTime's default minimum, so this is false.
	/// </summary>
	public bool SharedRecently{
		get{
			return UnbiasedTime.Instance.Now().CompareTo(lastShareTime.AddMinutes(30)) < 0;
		}
	}

	/// <summary>
	/// The editor debug flag forces this on, and every non-production build has ads on. Only
	/// production builds read adsEnabledInProdction.
	/// </summary>
	bool AdsEnabled{
		get{
			if(Application.isEditor && debug_adIsAlwaysReadyInEditor)return true;
			return RentenorEnvironment.isProductionBuild ? adsEnabledInProdction : true;
		}
	}

	/// <summary>
	/// In the editor this uses the serialized string; on devices it asks the SDK.
	/// </summary>
	public string VersionNumber{ get { return Application.isEditor? versionNumber : Yodo1Manager.Instance.GetVersion(); }}

	public bool IsGameCenterAuthenticated { get { return false; } }

	bool? hasCloudBuildManifest;
	Dictionary<string,object> cloudBuildManifest;

	bool IsPlatformStoreLoaded{
		get{
			if(Application.isEditor && debug_appStoreAlwaysLoadedInEditor) return true;
			return Yodo1Manager.Instance.IsPlatformStoreReady;
		}
	}

	bool PlatformStorePurchasesAllowed{
		get{
			return Yodo1Manager.Instance.PlatformStorePurchasesAllowed;
		}
	}

	/// <summary>
	/// Both the store must be loaded (or forced in the editor) and the platform must permit
	/// purchases.
	/// </summary>
	public bool AllowPurchases{
		get{
			return IsPlatformStoreLoaded && PlatformStorePurchasesAllowed;
		}
	}

	DateTime nextAdAvailableTime;
	/// <summary>
	/// Checks run in this order: editor debug flag, AdPass cheat, then ads enabled with the
	/// cooldown elapsed, and only then the SDK's video readiness.
	/// </summary>
	public bool IsAdReady {
		get {
			if (Application.isEditor && debug_adIsAlwaysReadyInEditor) return true;
			if (CheatsManager.GetSwitch (CheatSwitchType.AdPass)) return true;

			if(AdsEnabled){
				if(UnbiasedTime.Instance.Now().CompareTo(nextAdAvailableTime) >= 0){
					return Yodo1Manager.Instance.IsVideoAdReady;
				}
			}
			return false;
		}
	}

	bool debug_ShowFakePrices = false;
	DebugUIElement debug_fakePricesElement;
	/// <summary>
	/// Flips the flag and refreshes the caption of the debug button created in Start.
	/// </summary>
	void DebugToggleFakePrices(){
		debug_ShowFakePrices = !debug_ShowFakePrices;
		debug_fakePricesElement.SetCaption("Show Fake Prices - " + debug_ShowFakePrices.ToString());
	}

	DateTime lastShareTime;
	[ReadOnly][SerializeField] Texture2D deathShareTexture;
	[ReadOnly][SerializeField] Texture2D unlockShareTexture;

	bool gameCenterAuthenticated;

	public Action<string,bool> onPurchaseResult;//bool for purchase success
	Action<bool> currentAdCallback;//bool for ad success

	HeroPurchaseLocation lastPurchaseLocation;
	Dictionary<string,string> productPriceCache = new Dictionary<string, string>();

	/// <summary>
	/// The share textures are 512x512 to match the size check in TakeSnapshotForSharing.
	/// </summary>
	void Start()
	{
		deathShareTexture = new Texture2D(512, 512);
		unlockShareTexture = new Texture2D(512, 512);

		var debugComponent = gameObject.AddComponent<DebugUIComponent>();
		debug_fakePricesElement = debugComponent.AddMethodCall(() => {DebugToggleFakePrices();},"Show Fake Prices - false");
		// SDK initialisation waits until ResourcesManager raises onPoolReady.
		ResourcesManager.Instance.onPoolReady += () => {Yodo1Manager.Instance.InitSDK();};

		// Starting the cooldown clock at "now" lets the first ad show without a wait.
		nextAdAvailableTime = UnbiasedTime.Instance.Now();

		CrashReporting.Init("YOUR_CRASH_REPORTING_APP_ID", VersionNumber, string.Empty);
	}

	/// <summary>
	/// Work is deferred to the end of the frame. In the editor, or when ads are off, success is
	/// reported without showing anything.
	/// </summary>
	public void ShowAd(Action<bool> callback)//bool is true if ad was finished, false otherwise
	{
		CoAnimator.CallbackAtEndOfFrame(() => 
		{
			if(Application.isEditor || !AdsEnabled){
				Debug.Log("Pretending we watched an Ad!");
				callback(true);
				return; 
			}

			if (IsAdReady)
			{
				if(CheatsManager.GetSwitch(CheatSwitchType.AdPass)){
					callback(true);
					return;
				}
				Yodo1Manager.Instance.ShowVideoAd(callback);
				// The cooldown starts when the ad is handed to the SDK, not when the viewer
				// finishes it.
				nextAdAvailableTime = UnbiasedTime.Instance.Now().AddSeconds(secondsBetweenAds);
			}
			else
			{
				Debug.Log("Ad was not ready, skipping");
				callback(false);
			}
		}
		);	
	}

	/// <summary>
	/// Every "100" in the localized text is replaced. For example, "Scored 100!" with "250" becomes
	/// "Scored 250!". The share time recorded afterwards feeds SharedRecently.
	/// </summary>
	public void OpenShareDialogForText(string localizedID, string replace100Text, Texture2D texture)
	{ 
		var message = Singleton<InterfaceManager>.instance.GetLocalizedString(localizedID).Replace ("100", "" + replace100Text);
		Yodo1Manager.Instance.OpenShareDialog(message, texture);
		lastShareTime = UnbiasedTime.Instance.Now ();
	}

	public void OpenShareDialogWithTextAndShareTexture (string localizedID, string replace100Text, ShareTextureType type)
	{
		OpenShareDialogForText(localizedID, replace100Text, GetShareTexture(type));
	}

	/// <summary>
	/// The camera target must be a square 512 texture; otherwise the death texture comes back
	/// untouched. RenderTexture.active is swapped only for ReadPixels and then restored, and Apply
	/// uploads the pixels. One texture instance is reused per type, so a later snapshot overwrites
	/// the earlier one.
	/// </summary>
	public Texture2D TakeSnapshotForSharing(Camera renderCamera, ShareTextureType type)
	{
		if (renderCamera.targetTexture.width != renderCamera.targetTexture.height || renderCamera.targetTexture.width != 512) {
			Debug.LogError ("Wrong dimensions for render texture! " + renderCamera);
			return deathShareTexture;
		}

		var shareTexture = GetShareTexture(type);
		renderCamera.Render();
		var holdActive = RenderTexture.active;
		RenderTexture.active = renderCamera.targetTexture;
		shareTexture.ReadPixels(new Rect(0, 0, shareTexture.width, shareTexture.height), 0, 0);
		RenderTexture.active = holdActive;
		shareTexture.Apply();
		return shareTexture;
	}

	/// <summary>
	/// Returns null for any type without its own texture.
	/// </summary>
	public Texture2D GetShareTexture (ShareTextureType type)
	{
		switch (type) {
		case ShareTextureType.Death:
			return deathShareTexture;
		case ShareTextureType.Unlock:
			return unlockShareTexture;
		default:
			Debug.LogError("Unknown share texture for type: " + type);
			return null;
		}
	}

	/// <summary>
	/// When the user is not signed in, a confirm dialog comes first. Confirming shows the waiting
	/// indicator and starts the login, and the dialog hides right away without waiting for the
	/// result. On success the leaderboard opens; on failure a toast appears unless the user
	/// cancelled. The waiting indicator is cleared inside the login callback.
	/// </summary>
	public void ShowLeaderboards(Player player = null)
	{
		if (IsGameCenterAuthenticated) {

		}

		if (Yodo1Manager.Instance.UserIsSignedIn () == false) {
			Singleton<InterfaceManager>.Instance.ShowConfirmDialog (
				Singleton<InterfaceManager>.Instance.GetLocalizedString ("google_login_text"), () => {
					Singleton<InterfaceManager>.Instance.ShowWaiting(true);
					Yodo1Manager.Instance.UserLogin ((isSignedIn, isCancel) => {
						if (isSignedIn) {
							Yodo1Manager.Instance.OpenLeaderboard (player);
						} else {
							if (!isCancel) {
								Yodo1Manager.Instance.ShowToast (Singleton<InterfaceManager>.Instance.GetLocalizedString ("google_login_failure"));
							}
						}
						Singleton<InterfaceManager>.Instance.ShowWaiting(false);
					});
					Singleton<InterfaceManager>.Instance.HideDialog (true);
				}, null, Singleton<InterfaceManager>.Instance.GetLocalizedString ("google_login_button"),Singleton<InterfaceManager>.Instance.GetLocalizedString ("google_cancel_button"));
		} else {
			Yodo1Manager.Instance.OpenLeaderboard (player);
		}
	}

	/// <summary>
	/// The overall score goes in with a null player, and the hero's own highscore goes in with that
	/// hero.
	/// </summary>
	public void ReportScoreToLeaderboard(Player hero)
	{
		int score = Singleton<SaveManager>.Instance.GetHighscore(hero);
		int lootyscore = Singleton<SaveManager>.Instance.GetRentenorScore();
		Yodo1Manager.Instance.UpdateScore (lootyscore,null);
		Yodo1Manager.Instance.UpdateScore (score, hero);
	}

	/// <summary>
	/// The id is first looked up as a purchase package and otherwise matched against hero ids.
	/// Every rejection reports false through onPurchaseResult. Success is reported only from
	/// CompletePurchase.
	/// </summary>
	public void TryPurchase(string purchaseId, HeroPurchaseLocation location)
	{
		if(ProcessingAppStoreRequest)
		{
			onPurchaseResult(purchaseId, false);
			return;
		}
		// Stored so that CompletePurchase can recover the location when it is called with Unknown.
		lastPurchaseLocation = location;
		Debug.Log("Attempting to buy : " + purchaseId + " in " + location);

		if(!AllowPurchases){
			Debug.LogError("HEY! We shouldn't be here, purchases weren't allowed! Attempt to buy: " + purchaseId + " at " + location);
			if(onPurchaseResult != null)onPurchaseResult(purchaseId, false);
			return;
		}

		// In the editor, or with the NoPay cheat, the store is skipped and the content is unlocked
		// at once.
		if(Application.isEditor || CheatsManager.GetSwitch(CheatSwitchType.NoPay)){ 
			CompletePurchase(purchaseId,location);
			return;
		}


		var package = SaveManager.Instance.GetPurchasePackage(purchaseId);
		if (package != null) {
			if (package.purchased) {
				Debug.LogError ("HEY! " + InterfaceManager.Instance.GetLocalizedString (package.localizationID) + " is purchased! Loc: " + location);
				if(onPurchaseResult != null)onPurchaseResult(purchaseId, false);
				return;
			}
			if(IsPlatformStoreLoaded){
				Yodo1Manager.Instance.Purchase(package.localizationID);
			}else{
				Debug.Log("Uhhh, app store not loaded... I guess that means this is a fail?");
				if(onPurchaseResult != null)onPurchaseResult(purchaseId, false);
			}
		} else {
			// A hero that is missing, not marked available for purchase, or already unlocked is
			// rejected.
			Player player = ResourcesManager.GetAllPlayers().Where(x => {return x.id == purchaseId;}).FirstOrDefault();
			if (player == null || !player.availableForPurchase || SaveManager.Instance.IsHeroUnlocked(player)) {
				Debug.LogError ("HEY! " + player + " isn't available for purchase, or was already unlocked! Loc: " + location);
				if(onPurchaseResult != null)onPurchaseResult(purchaseId, false);
				return;
			}
			GameAnalytics.NewDesignEvent("AttemptToBuyHero:" + location.ToString() + ":" + player.name);
			if(IsPlatformStoreLoaded){
				Yodo1Manager.Instance.Purchase(player.localizationID);
			}else{
				Debug.Log("Uhhh, app store not loaded... I guess that means this is a fail?");
				if(onPurchaseResult != null)onPurchaseResult(purchaseId, false);
			}
		}
	}

	/// <summary>
	/// For a package, every listed player is unlocked, the package is marked purchased and its
	/// bonus is granted. Any other id is unlocked as a single hero.
	/// </summary>
	public void CompletePurchase(string purchaseId, HeroPurchaseLocation location = HeroPurchaseLocation.Unknown)
	{
		// Clears the busy flag that TryPurchase checks, so later purchases are not rejected.
		ProcessingAppStoreRequest = false;
		if (location == HeroPurchaseLocation.Unknown) {
			location = lastPurchaseLocation;
		}
		var package = SaveManager.Instance.GetPurchasePackage(purchaseId);
		if (package != null) {
			foreach (var playerId in package.players) {
				SaveManager.Instance.UnlockSpecificCharacter(playerId);
			}
			package.purchased = true;
			SaveManager.Instance.PackageBonusReward(purchaseId);
		} else {
			SaveManager.Instance.UnlockSpecificCharacter(purchaseId);
		}
		if(onPurchaseResult != null)onPurchaseResult(purchaseId, true);
		Debug.Log("Collusion machine: player was purchased! " + purchaseId + " at location " + location);
	}

	public void RestorePurchases()
	{
		Yodo1Manager.Instance.RestorePurchases();
	}

	//HACK!
	public string GetPurchaseText(PurchasePackage package)
	{
		// The first price fetched for an id is cached and reused from then on, whatever the SDK
		// returned.
		if(productPriceCache.ContainsKey(package.id))return productPriceCache[package.id];
		var defaultPrice = package.defaultPrice;
		var price = string.Empty;
		if(debug_ShowFakePrices)price = defaultPrice;
		price = Yodo1Manager.Instance.GetProductPrice(package.localizationID);
		productPriceCache[package.id] = price;
		return price;
	}//HACK!
	public string GetPurchaseText(Player player)
	{
		if(productPriceCache.ContainsKey(player.id))return productPriceCache[player.id];
		// A hero without a package falls back to this default price.
		var price = "$0.99";
		var defaultPrice = price;
		var package = SaveManager.Instance.GetPurchasePackage(player.id);
		if (package != null) {
			defaultPrice = package.defaultPrice;
		}
		var returnPrice = string.Empty;
		if(debug_ShowFakePrices)returnPrice = defaultPrice;
		// The package's localizationID is preferred when a package exists; otherwise the hero's
		// own is used.
		returnPrice = Yodo1Manager.Instance.GetProductPrice(package != null? package.localizationID : player.localizationID);
		productPriceCache[player.id] = returnPrice;
		return returnPrice;
	}

	//Last Minute hack for ypp guidelines
	public bool NotificationSupport { get { return Yodo1Manager.Instance.NotificationSupport; } }
	/// <summary>
	/// Both support flags pass straight through from Yodo1Manager.
	/// </summary>
	public bool RecordingSupport { get { return Yodo1Manager.Instance.RecordingSupport; } }
}
