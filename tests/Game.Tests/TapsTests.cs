using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Taps and keys as the start does them, on the main scene and on the SDK's demo scene.
/// </summary>
public class TapsTests : GameTestBase
{
	InterfaceManager Interface { get { return Singleton<InterfaceManager>.Instance; } }

	[Fact]
	public void ATapOpensAScreenAndTheBackKeyAsksToQuit()
	{
		Boot();
		Taps.Run(new[] { "0 Interface TransitionToScreen Options Screen" }, 1);
		Assert.Equal(InterfaceScreenType.Options, Interface.CurrentScreen.type);

		// An enum argument, then the back key on StartOfRun asks to quit; confirming quits.
		Assert.True(Taps.Run(new[] { "0 Interface TransitionToScreenType StartOfRun", "2 key Escape", "3 Dialog Confirm" }, 5));
	}

	[Fact]
	public void TheDemoVideoButtonReportsSuccess()
	{
		var log = DemoScene.Build();
		Taps.Run(new[] { "1 Yodo1SampleDemo InitYodo1SdkButton", "2 Yodo1SampleDemo ShowVideoButton" }, 3);

		Assert.EndsWith("[Yodo1SampleDemo] video Success", log.text);
	}
}
