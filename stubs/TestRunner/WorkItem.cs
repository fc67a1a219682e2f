using UnityEngine;

namespace NUnit.Framework.Internal.WorkItems
{
	/// <summary>
	/// Stand-in for the work item of Unity's own test runner, written for this project (NUnit has
	/// no such class). A test's SetUp calls CurrentWorkItem.SetReady() after reloading the world:
	/// it lets the reloaded world start by running one engine frame.
	/// </summary>
	public class WorkItem
	{
		public static WorkItem CurrentWorkItem { get; } = new WorkItem();

		public void SetReady()
		{
			EngineHost.RunFrame();
		}
	}
}
