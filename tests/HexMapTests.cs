/*
 * Each test builds a fresh scene with Program.Build and plays frames with Program.Frame, then
 * reads hexes, cameras and the map's fields straight from the static GameObject.Scene. Build
 * clears that scene and the hovered object, so every test starts clean, but tests sharing it
 * cannot run side by side. The checks cover the cube-coordinate layout, symmetric and wrapped row
 * counts, camera placement and edge scrolling, hover and selection colours, the printed labels and
 * the distance counts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene is static, as Unity's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HexMapTests
{
	private static FX_HexInfo[] Hexes()
	{
		return GameObject.Scene.Select(o => (FX_HexInfo)o.GetComponent(typeof(FX_HexInfo))).Where(h => h != null).ToArray();
	}

	private static FX_HexInfo Info(GameObject hex)
	{
		return (FX_HexInfo)hex.GetComponent(typeof(FX_HexInfo));
	}

	private static Camera Cam2()
	{
		// Single throws unless exactly one scene object is named Cam2, so this also checks that
		// wrapping makes one such camera.
		return (Camera)GameObject.Scene.Single(o => o.name == "Cam2").GetComponent(typeof(Camera));
	}

	[Fact]
	public void AwakeLaysOutTheMapInCubeCoordinates()
	{
		Program.Build(new[] { "10", "8" });
		FX_HexInfo[] hexes = Hexes();
		Assert.Equal(80, hexes.Length);
		// The hex at x 0 and z 1.5 is expected at cube position (-1, 2, -1).
		Assert.Equal(new Vector3(-1, 2, -1), hexes.Single(h => h.transform.position.x == 0 && h.transform.position.z == 1.5f).GridPosition);
		// Hexes that touch are one step apart.
		foreach (FX_HexInfo a in hexes)
		{
			Assert.Equal(0, a.GridPosition.x + a.GridPosition.y + a.GridPosition.z);
			// The 0.9 and 0.8 limits take in the hexes touching a, 0.866 apart along a row, and
			// skip any farther ones.
			foreach (FX_HexInfo b in hexes.Where(b => b != a && Math.Abs(b.transform.position.x - a.transform.position.x) < 0.9f && Math.Abs(b.transform.position.z - a.transform.position.z) < 0.8f))
			{
				// The cube distance between two hexes is the largest of the three coordinate
				// differences, so touching hexes must give 1.
				Assert.Equal(1, new[] { b.GridPosition.x - a.GridPosition.x, b.GridPosition.y - a.GridPosition.y, b.GridPosition.z - a.GridPosition.z }.Max(Math.Abs));
			}
		}
	}

	/// <summary>
	/// A 10 by 8 map has 80 hexes; symmetric makes 9 rows, five of 10 and four of 9, giving 86,
	/// while with wrap it stays at 8 rows of 10.
	/// </summary>
	[Theory]
	[InlineData("symmetric", 86, 9)]
	[InlineData("symmetric wrap", 80, 8)]
	public void KeepSymmetricalMakesTheRowsOddAndTheShiftedOnesShorter(String words, Int32 hexes, Int32 rows)
	{
		FX_Map_Manager map = Program.Build(("10 8 " + words).Split(' '));
		Assert.Equal(hexes, Hexes().Length);
		Assert.Equal(rows, map.MapSize.y);
	}

	[Theory]
	[InlineData("10 8")]
	[InlineData("10 8 wrap")]
	public void StartTiltsCam1OverTheMiddleOfTheMap(String args)
	{
		FX_Map_Manager map = Program.Build(args.Split(' '));
		// 4.33 is half of the row width, 10 hexes at 0.866 each.
		Assert.Equal(4.33f, map.Cam1.transform.position.x, 4);
		Assert.Equal(3f, map.Cam1.transform.position.y);
		Assert.Equal(2f, map.Cam1.transform.position.z);
		Assert.Equal(65f, map.Cam1.transform.localEulerAngles.x);
	}

	[Fact]
	public void WrappingMakesCam2OverCam1()
	{
		FX_Map_Manager map = Program.Build(new[] { "10", "8", "wrap" });
		Camera cam2 = Cam2();
		Assert.NotNull(cam2.GetComponent(typeof(GUILayer)));
		Assert.Equal(map.Cam1.depth + 1, cam2.depth);
		Assert.Equal(CameraClearFlags.Depth, cam2.clearFlags);
		Assert.Equal(map.Cam1.transform.position, cam2.transform.position);
		Assert.Equal(map.Cam1.transform.rotation, cam2.transform.rotation);
	}

	[Fact]
	public void TheMouseAtAnEdgeScrollsCam1()
	{
		FX_Map_Manager map = Program.Build(new[] { "10", "8" });
		Vector3 start = map.Cam1.transform.position;
		Program.Frame(400, 300, false);
		Assert.Equal(start, map.Cam1.transform.position);
		Program.Frame(800, 300, false);
		Program.Frame(400, 0, false);
		Assert.Equal(start.x + 0.04f, map.Cam1.transform.position.x, 5);
		Assert.Equal(start.z - 0.04f, map.Cam1.transform.position.z, 5);
	}

	[Theory]
	[InlineData(800)]
	[InlineData(0)]
	public void WrappingKeepsCam2AMapWidthAwayAndTheCamerasTakeTurns(Single mouseX)
	{
		FX_Map_Manager map = Program.Build(new[] { "10", "8", "wrap" });
		Transform cam1 = map.Cam1.transform;
		Transform cam2 = Cam2().transform;
		Int32 jumps = 0;
		// 300 frames at 0.04 cover 12 units, more than the 8.66-wide map once but not twice, so
		// exactly one jump is expected.
		for (Int32 frame = 0; frame < 300; frame++)
		{
			Single before = cam1.position.x;
			Program.Frame(mouseX, 0, false);
			if (Math.Abs(cam1.position.x - before) > 1) jumps++;
			// The gap brackets the 8.66 map width.
			Assert.InRange(Math.Abs(cam2.position.x - cam1.position.x), 8.5f, 8.75f);
			Assert.Equal(cam1.position.y, cam2.position.y);
			Assert.Equal(cam1.position.z, cam2.position.z);
		}
		Assert.Equal(1, jumps);
	}

	[Fact]
	public void AClickSelectsTheHexUnderTheMouseAndDeselectsTheLastOne()
	{
		FX_Map_Manager map = Program.Build(new[] { "10", "8" });
		GameObject first = Program.Frame(400, 300, false);
		Program.Frame(400, 300, true);
		Assert.Equal(Info(first).GridPosition, map.CurrentHex);
		Assert.Equal(Color.blue, first.renderer.material.color);
		GameObject second = Program.Frame(400, 450, false);
		Program.Frame(400, 450, true);
		Assert.Equal(Info(second).GridPosition, map.GoToHex);
		Assert.Equal(map.GoToHex, map.CurrentHex);
		Assert.True(Info(second).IsSelected);
		Assert.False(Info(first).IsSelected);
		Assert.Equal(Color.white, first.renderer.material.color);
	}

	[Fact]
	public void WrappingPicksThroughCam2()
	{
		FX_Map_Manager map = Program.Build(new[] { "10", "8", "wrap" });
		// Cam1 is set at x -20, and the click is still expected to select a hex and make it the
		// current one.
		map.Cam1.transform.position = new Vector3(-20, 3, 2);
		GameObject hex = Program.Frame(400, 300, true);
		Assert.True(Info(hex).IsSelected);
		Assert.Equal(Info(hex).GridPosition, map.CurrentHex);
	}

	[Theory]
	[InlineData("10 8", 1)]
	[InlineData("10 8 distance", 2)]
	public void TheLabelsShowTheHexUnderTheMouseAndItsDistance(String args, Int32 labels)
	{
		FX_Map_Manager map = Program.Build(args.Split(' '));
		// Both cameras over the map: FX_HexDistance's Cam2 shows its labels only where it meets a hex.
		map.Cam1.transform.position = new Vector3(8.7f, 3, 2);
		// The click makes the hex under the mouse the target, so the next frame prints a distance
		// of 0.
		Program.Frame(400, 300, true);
		TextWriter output = Console.Out;
		StringWriter screen = new StringWriter();
		// GUI.Label writes each label as a line on standard output, so capturing it gives the
		// labels of one frame; the first line is expected to be GoToHex.
		Console.SetOut(screen);
		Program.Frame(400, 300, false);
		Console.SetOut(output);
		String[] lines = screen.ToString().Split(Environment.NewLine);
		Assert.Equal(map.GoToHex.ToString(), lines[0]);
		Assert.Equal(labels, lines.Count(l => l == "Distance: 0"));
	}

	/// <summary>
	/// The largest coordinate sizes here are 3, 9, 10 and 9; with wrap on a 10-wide map, 9 and 10
	/// are expected to drop to 1 and 2.
	/// </summary>
	[Theory]
	[InlineData("10 8 wrap", 2, 1, -3, 3)]
	[InlineData("10 8 wrap", 9, 0, -9, 1)]
	[InlineData("10 8 wrap", 8, 2, -10, 2)]
	[InlineData("10 8", 9, 0, -9, 9)]
	public void CalculateDistanceTakesTheShorterWayRoundTheMap(String args, Single x, Single y, Single z, Int32 distance)
	{
		FX_Map_Manager map = Program.Build(args.Split(' '));
		map.GoToHex = new Vector3(x, y, z);
		map.CalculateDistance();
		Assert.Equal(distance, map.Distance);
	}

	[Fact]
	public void AHexTurnsRedUnderTheMouseAndBackWhenItLeaves()
	{
		Program.Build(new[] { "10", "8" });
		GameObject hex = Program.Frame(400, 300, false);
		Assert.Equal(Color.red, hex.renderer.material.color);
		// Exactly one hex may be red at a time.
		Assert.Single(Hexes(), h => h.gameObject.renderer.material.color.Equals(Color.red));
		Program.Frame(400, 450, false);
		Assert.Equal(Color.white, hex.renderer.material.color);
		// After the click, leaving the hex is expected to turn it blue, not white.
		Program.Frame(400, 300, true);
		Program.Frame(400, 450, false);
		Assert.Equal(Color.blue, hex.renderer.material.color);
	}

	[Fact]
	public void HexDistanceKeepsCam2AMapWidthLeftAndPicksThroughIt()
	{
		FX_Map_Manager map = Program.Build(new[] { "10", "8", "distance" });
		FX_HexDistance distance = (FX_HexDistance)map.GetComponent(typeof(FX_HexDistance));
		map.Cam1.transform.position = new Vector3(12.99f, 3, 2);
		GameObject hex = Program.Frame(400, 300, true);
		// 12.99 less the 8.66 map width puts Cam2 at 4.33.
		Assert.Equal(12.99f - 8.66f, distance.Cam2.transform.position.x, 4);
		Assert.True(Info(hex).IsSelected);
		Assert.Equal(Info(hex).GridPosition, distance.CurPos);
		distance.CurPos = Vector3.zero;
		distance.GoTo = new Vector3(0, 1, -1);
		// (0, 1, -1) touches the origin, one step away.
		distance.HexDistance();
		Assert.Equal(1, distance.Distance);
		// With no map width there is no way round.
		distance.MapWidth = 0;
		distance.GoTo = new Vector3(2, 1, -3);
		distance.HexDistance();
		Assert.Equal(3, distance.Distance);
	}
}
