/// <summary>
/// The outcome of unlocking a hero: whether it could be paid for, and whether the hero it gave
/// was new. player is null when nothing was given.
/// </summary>
public class PlayerUnlockResult
{
	public PlayerUnlockResultType type { get; private set; }
	public Player player { get; private set; }

	public PlayerUnlockResult(PlayerUnlockResultType type, Player player)
	{
		this.type = type;
		this.player = player;
	}
}
