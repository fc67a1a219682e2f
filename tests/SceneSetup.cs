using System.IO;
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// Loads the scene the start builds, once for every test, in a folder of its own (saves go there).
/// </summary>
[SetUpFixture]
public class SceneSetup
{
	[OneTimeSetUp]
	public void LoadScene()
	{
		string dir = Path.Combine(Path.GetTempPath(), "magetower-tests-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
		GameScene.Register();
		GameScene.Start(null);
		EngineHost.RunFrames(2);
	}
}
