using System;
using RentenorDungeon;
using UnityEngine;

/// <summary>
/// One entry of a debug menu (DebugUIComponent): a caption and the call it makes.
/// </summary>
public class DebugUIElement
{
	readonly Action call;

	public string Caption { get; private set; }

	public DebugUIElement(Action call, string caption)
	{
		this.call = call;
		Caption = caption;
	}

	/// <summary>Changes the caption, e.g. to show the state that the call toggles.</summary>
	public void SetCaption(string caption)
	{
		Caption = caption;
	}

	/// <summary>
	/// Makes the call. The debug menu hands out coins, unlocks and fake prices, so it runs only in
	/// a build with cheats (RentenorEnvironment.isUseCheats); otherwise it logs and does nothing.
	/// </summary>
	public bool Invoke()
	{
		if (!RentenorEnvironment.isUseCheats)
		{
			Debug.LogWarning("Debug call \"" + Caption + "\" is not available in this build.");
			return false;
		}
		call();
		return true;
	}
}
