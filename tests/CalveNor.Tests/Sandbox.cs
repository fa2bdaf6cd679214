using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalveNor.Tests
{
	/// <summary>A fresh engine stand-in for each test: no objects, no scenes, its own persistent-data folder.</summary>
	public abstract class Sandbox : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "calvenor-test-" + Guid.NewGuid().ToString("N"));

		protected Sandbox()
		{
			PlayerLoop.Reset();
			Directory.CreateDirectory(folder);
			Application.persistentDataPath = folder;
			CalveNor.Scenes.Builders.RegisterAll();
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			Directory.Delete(folder, true);
		}
	}
}
