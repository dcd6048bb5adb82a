/// <summary>
/// A reward handed out by a social SDK, kept as JSON in the save's "OnSocialReward" config group
/// until Yodo1Bridge.SocialRewardApply pays it out: type is the SDK that gave it ("ktplay"),
/// tag what it gives ("gold", or a hero's localization id), count how many.
/// </summary>
[System.Serializable]
public class SocialReward
{
	public string type;
	public string tag;
	public string name;
	public int count;
}
