/*
 * Drives the example's wheel scene with scripted mouse frames. It reads the turn from the
 * transform's right axis, and also reads the AudioSource's plays and last volume, the material's
 * _SpeedRate and the result UI. Flick presses, drags and releases. TurnOfNextFrame runs one frame
 * and measures the turn.
 */
using System;
using UnityEngine;
using Xunit;

public class WheelTests
{
	// The example's wheel scene: a press on the wheel, a drag around its centre by these steps in degrees, a release.
	static RoundControl Flick(params float[] steps)
	{
		var wheel = Scenes.Wheel();
		Engine.Frame();
		// The angle accumulates, so each frame puts the mouse at the sum of the steps so far.
		float at = 0;
		Engine.Frame(true, Scenes.OnWheel(at));
		foreach (float step in steps)
			Engine.Frame(true, Scenes.OnWheel(at += step));
		// An unheld frame after held ones makes GetKeyUp true: the release.
		Engine.Frame();
		return wheel;
	}

	// The division under the pin, the wheel's right axis, with division i at i * 90 degrees.
	static int UnderPin(RoundControl wheel) => ((int)MathF.Round(MathF.Atan2(wheel.transform.right.z, wheel.transform.right.x) / Mathf.Deg2Rad / 90) + 4) % 4;

	/// <summary>
	/// It measures the turn from right's change, in degrees.
	/// </summary>
	static float TurnOfNextFrame(RoundControl wheel, bool mouseHeld = false)
	{
		var right = wheel.transform.right;
		Engine.Frame(mouseHeld, Scenes.OnWheel(0));
		return Vector3.Angle(right, wheel.transform.right);
	}

	[Fact]
	public void CountedSpinShowsTheDivisionUnderThePinUntilTheNextPress()
	{
		var wheel = Flick(18);
		// One frame after an 18 degree drag, the wheel turns 17.92 degrees.
		Assert.Equal(17.92f, TurnOfNextFrame(wheel, true), 2);
		for (int i = 0; i < 300; i++)
			Engine.Frame();
		int division = UnderPin(wheel);
		Assert.Equal(wheel.divisionResults[division], wheel.uiResultText.text);
		var panel = wheel.uiResultPanel.color;
		var wanted = wheel.divisionResultsColor[division];
		Assert.Equal((wanted.r, wanted.g, wanted.b), (panel.r, panel.g, panel.b));
		Assert.True(panel.a > 0.5f && wheel.uiResultText.color.a > 0.5f);
		// This point misses the radius-1 sphere, yet the press still clears both alphas.
		Engine.Frame(true, new Vector3(5, 5, 0));
		Assert.Equal(0, wheel.uiResultPanel.color.a);
		Assert.Equal(0, wheel.uiResultText.color.a);
	}

	[Fact]
	public void ReleaseKeepsTheStrongestOfFiveStepsAndASlowSpinShowsNothing()
	{
		var wheel = Flick(9, 3, 3, 3, 3);
		// The release keeps the largest step, 9, rather than the last one, 3.
		Assert.Equal(9, TurnOfNextFrame(wheel), 2);
		for (int i = 0; i < 200; i++)
			Engine.Frame();
		Assert.Equal(0, TurnOfNextFrame(wheel));
		Assert.Equal("", wheel.uiResultText.text);
		Assert.Equal(0, wheel.uiResultPanel.color.a);
	}

	[Fact]
	public void TurningClicksAtEachNewDivisionAndBlursWithSpeed()
	{
		var wheel = Flick(20);
		var audio = wheel.GetComponent<AudioSource>();
		var material = wheel.GetComponent<Renderer>().material;
		// Speed 19.92 gives (19.92 - 10) / 40, about 0.248.
		Assert.Equal((19.92f - 10) / 40, material.GetFloat("_SpeedRate"), 3);
		Engine.Frame();
		Assert.Equal(1, audio.plays);
		// Volume follows the turn over maxSpeed: 19.84 / 30.
		Assert.Equal(19.84f / 30, audio.lastVolume, 3);
		for (int i = 0; i < 260; i++)
		{
			int division = UnderPin(wheel), plays = audio.plays;
			Engine.Frame();
			// One click plays only when the division under the pin changes.
			Assert.Equal(plays + (UnderPin(wheel) == division ? 0 : 1), audio.plays);
		}
		// At rest, the volume is 0.4 and the blur is zero.
		Assert.Equal(0.4f, audio.lastVolume);
		Assert.Equal(0, material.GetFloat("_SpeedRate"));
	}
}
