/// <summary>
/// The hearts of a blocker (a crate and the like): hearts as any Health, but no foe, so the
/// companions that attack leave it alone.
/// </summary>
public class BlockerHealth : Health
{
}
