using System.Linq;
using UnityEngine;
using Xunit;

// The text and camera samples, each started from its named scene in the host and played with keys.
public class TextSampleTests
{
	[Fact]
	public void EachSpaceAppendsTheTextAgain()
	{
		string output = Start.Play("wait 0.5\nkey Space\nwait 1\nkey Space\nwait 1\nkey Space\nwait 1\n", Scenes.Named["stm-append"]);

		Assert.Equal(new[] { "Hello!", "Hello!Hello!", "Hello!Hello!Hello!" }, Start.Lines(output, "text"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ReadWaitsAtEachPauseUntilTheKey()
	{
		string output = Start.Play("wait 3\nkey Space\nwait 3\nkey Space\nwait 2\n", Scenes.Named["stm-continue"]);

		Assert.Equal(new[] {
			"The text stops here.",
			"The text stops here. Space continues it.",
			"The text stops here. Space continues it. The end." }, Start.Lines(output, "text"));
		Assert.False(Object.FindObjectOfType<SuperTextMesh>().reading);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ArrowsFitTheCameraRectAndClampTheRatio()
	{
		int scene = Scenes.Named["sca-aspect"];
		Start.Play("wait 0.1\n", scene);
		float startX = GameObject.Find("anchored").transform.position.x;

		// Left narrows the ratio below the screen's 16:9: pillarbox, held until the clamp at 0.5.
		string output = Start.Play("hold LeftArrow 3\n", scene);
		Assert.Equal("x 0.00, y 0.00, width 1.00, height 1.00", Start.Lines(output, "camera rect").First());
		Assert.Equal("x 0.36, y 0.00, width 0.28, height 1.00", Start.Lines(output, "camera rect").Last());
		Assert.Equal(0.5f, Object.FindObjectOfType<SCAAspectSample>().aspectRatio);
		Assert.True(GameObject.Find("anchored").transform.position.x > startX + 1f);

		// Right widens it past the screen's: letterbox, clamped at 2.
		output = Start.Play("hold RightArrow 1\n", scene);
		Assert.Equal("x 0.00, y 0.06, width 1.00, height 0.89", Start.Lines(output, "camera rect").Last());
		Assert.Equal(2f, Object.FindObjectOfType<SCAAspectSample>().aspectRatio);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
