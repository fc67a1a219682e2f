/*
 * Runs the host's Main with typed lines fed through a redirected console, then checks what it
 * starts. With no arguments it starts a new world, with a save path it loads that world, and it
 * reports each line it cannot parse. RunHost puts standard output and error into one log and
 * restores the console afterwards. Once Main returns, HostInput.Run still drives the same live
 * scene. These tests do not use WorldFixture, so each world comes from Main itself.
 */
using System;
using System.IO;
using NUnit.Framework;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The start: the host program, fed typed lines.
/// </summary>
[TestFixture]
public class HostTests
{
	[TearDown]
	public void NoErrors()
	{
		World.NoErrors();
	}

	/// <summary>
	/// Runs the host with these lines as its standard input; returns what it wrote on both outputs.
	/// </summary>
	static string RunHost(string[] args, params string[] lines)
	{
		TextReader oldIn = Console.In;
		TextWriter oldOut = Console.Out;
		TextWriter oldError = Console.Error;
		StringWriter output = new StringWriter();
		// Joined with newlines, so the host reads one typed line at a time.
		Console.SetIn(new StringReader(string.Join("\n", lines)));
		Console.SetOut(output);
		Console.SetError(output);
		try
		{
			Program.Main(args);
		}
		finally
		{
			// Restored in finally, so a throwing Main cannot leave later tests reading this input
			// or writing into this log.
			Console.SetIn(oldIn);
			Console.SetOut(oldOut);
			Console.SetError(oldError);
		}
		return output.ToString();
	}

	[Test]
	public void NewWorldStartsAndTypedLinesHaveAWallBuilt()
	{
		string log = RunHost(new string[0], "frames 2");
		StringAssert.Contains("BlocksCreated", log);
		StringAssert.Contains("Weight calculated", log);
		StringAssert.Contains("Visibility calculated", log);
		MageBehavior[] mages = (MageBehavior[])Object.FindObjectsOfType(typeof(MageBehavior));
		Assert.AreEqual(5, mages.Length);
		foreach(MageBehavior mage in mages)
		{
			Assert.AreEqual(0, World.Level.GetBlockCoord(mage.transform.position).Floor, "on the base floor");
		}
		Assert.AreEqual(2, Object.FindObjectsOfType(typeof(FurnitureBehavior)).Length);
		Assert.AreEqual("v " + UIVersionText.VersionNum, HostInput.FindActive("Version").GetComponent<UILabel>().text);

		foreach(string line in new string[] { "key B", "frames 8", "key W", "", "hover 0 20 22", "click 0 20 22", "frames 1500" })
		{
			HostInput.Run(line);
		}
		// Block 3 is the wall; 1500 frames give a mage time to walk to the clicked cell and build
		// it.
		Assert.AreEqual(3, World.Cell(0, 20, 22).blockID, "a mage built the wall");
	}

	[Test]
	public void StartsFromASaveFile()
	{
		RunHost(new string[0], "frames 2");
		World.Level.CreateBlock(new BlockCoord(0, 20, 22), 3);
		LevelSerializer.Save(World.Level.RenderData, "saves/host.dat");

		RunHost(new string[] { "saves/host.dat" }, "frames 2");
		Assert.AreEqual(3, World.Cell(0, 20, 22).blockID);
		Assert.AreEqual(5, Object.FindObjectsOfType(typeof(MageBehavior)).Length);
	}

	[Test]
	public void LinesThatDoNotParseAreReportedAndTheHostGoesOn()
	{
		string[] bad = { "key Down", "frames x", "click 0 20 x", "hover Icon 0", "type" };
		string log = RunHost(new string[0], bad);
		foreach(string line in bad)
		{
			StringAssert.Contains("unknown input: " + line, log);
		}
	}
}
