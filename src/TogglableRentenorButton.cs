/// <summary>
/// A button of a TogglableRentenorButtonContainer that shows whether it is the selected one: the
/// selected button's label is large.
/// </summary>
public class TogglableRentenorButton : RentenorButton
{
	private bool selected;

	public bool Selected
	{
		get { return selected; }
		set
		{
			selected = value;
			TextSize = value ? RentenorTextSize.Large : RentenorTextSize.Normal;
		}
	}
}
