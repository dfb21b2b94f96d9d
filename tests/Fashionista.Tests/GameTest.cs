using System;
using System.IO;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fashionista.Tests
{
	/// <summary>
	/// Base of the tests: each test starts on an empty scene, with fresh statics, and its own data folder (FASHIONISTA_DATA).
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataFolder;

		protected GameTest()
		{
			Engine.Reset();
			DataFolder = Path.Combine(Path.GetTempPath(), "fashionista-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
			Environment.SetEnvironmentVariable("FASHIONISTA_DATA", DataFolder);
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			try
			{
				Directory.Delete(DataFolder, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
