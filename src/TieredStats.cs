/// <summary>
/// The stats a hero's tiered components (ITieredComponent) take from a given level on: tier is
/// that level, hearts and damage the values then in force. A value of 0 keeps the component's
/// own.
/// </summary>
[System.Serializable]
public class TieredStats
{
	public int tier = 1;
	public int hearts;
	public int damage;
}
