using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A store package, set on SaveManager in the scene. Buying it unlocks its heroes, pays its coin
/// bonus once (rewarded) and, for as long as it is owned, grants its lasting reward. purchased and
/// rewarded are kept in the save.
/// </summary>
[Serializable]
public class PurchasePackage
{
	public enum PurchaseRewardType
	{
		None,
		CoinPickupsTripled,
		DoubleExperience,
	}

	/// <summary>
	/// The id the game asks for; localizationID is both the package's name key and its product id
	/// in the platform store.
	/// </summary>
	public string id;
	public string localizationID;
	public string desc;
	/// <summary>
	/// The price shown when the store gives none.
	/// </summary>
	public string defaultPrice;
	public int bonus;
	public List<string> players = new List<string>();
	/// <summary>
	/// What the hero select screen shows for the package.
	/// </summary>
	public GameObject prefab;
	public bool purchased;
	public bool rewarded;
	public PurchaseRewardType rewardType;
}
