using System;
using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// What the tests share: a new world, frames run until something holds, and the engine's errors,
/// which no test may leave.
/// </summary>
public static class World
{
	public static LevelRender Level
	{
		get { return LevelRender.Active; }
	}

	/// <summary>
	/// A new world, as the File menu's New makes it, whose mages all know both kinds of magic, so
	/// that any of them may take a job.
	/// </summary>
	public static void New()
	{
		LoadScene(true, string.Empty);
		foreach(MageData mage in MageManager.Active.mageData)
		{
			if(mage != null)
			{
				foreach(KnowledgeType kind in UIMageLine.KnowledgeAvailable)
				{
					mage.knowledge[kind] = new KnowledgeLevel(kind, 1);
				}
			}
		}
	}

	/// <summary>
	/// Runs frames until the condition holds; fails after max frames.
	/// </summary>
	public static void RunUntil(Func<bool> condition, int max, string what)
	{
		for(int i = 0; i < max && !condition(); i++)
		{
			EngineHost.RunFrame();
		}
		Assert.IsTrue(condition(), what);
	}

	/// <summary>
	/// Loads a save file as the File menu does.
	/// </summary>
	public static void Load(string path)
	{
		LoadScene(false, path);
	}

	/// <summary>
	/// The GameLoad carrier says what to start, then the scene is loaded again.
	/// </summary>
	static void LoadScene(bool newLevel, string path)
	{
		GameLoadBehavior carrier = GameObject.FindWithTag("GameLoad").GetComponent<GameLoadBehavior>();
		carrier.newLevel = newLevel;
		carrier.filePath = path;
		Application.LoadLevel(GameScene.Name);
		EngineHost.RunFrames(2);
	}

	public static void Send(ActionMessage message)
	{
		MessageManager.Root.Consume(message);
	}

	public static BlockRef Cell(int floor, int x, int y)
	{
		return Level.RenderData.GetBlockRef(floor, x, y);
	}

	/// <summary>
	/// Every job: queued, assigned, failed.
	/// </summary>
	public static List<MagicActivity> Jobs()
	{
		JobManagerData jobs = JobManager.Active.data;
		List<MagicActivity> all = new List<MagicActivity>(jobs.queued);
		all.AddRange(jobs.assigned.Values);
		all.AddRange(jobs.failed);
		return all;
	}

	public static int JobCount
	{
		get { return Jobs().Count; }
	}

	public static void NoErrors()
	{
		string errors = string.Join("\n", EngineHost.Errors);
		EngineHost.Errors.Clear();
		Assert.IsEmpty(errors);
	}
}

/// <summary>
/// A test that starts from a new world and leaves no engine error behind.
/// </summary>
public abstract class WorldFixture
{
	[SetUp]
	public void NewWorld()
	{
		World.New();
	}

	[TearDown]
	public void NoErrors()
	{
		World.NoErrors();
	}
}
