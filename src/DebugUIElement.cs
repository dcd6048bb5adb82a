using System;

/// <summary>
/// One entry of a debug menu (DebugUIComponent): a caption and the call it would make. Nothing in
/// this build shows the menu or makes its calls.
/// </summary>
public class DebugUIElement
{
	public string Caption { get; private set; }

	public DebugUIElement(Action call, string caption)
	{
		Caption = caption;
	}

	/// <summary>Changes the caption, e.g. to show the state that the call toggles.</summary>
	public void SetCaption(string caption)
	{
		Caption = caption;
	}
}
