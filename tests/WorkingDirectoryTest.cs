using System;
using System.IO;
using Xunit;

// The program keeps its settings in static members and its files in the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LiveBB.Tests
{
	/// <summary>
	/// Runs each test in its own temporary working directory that holds a Config folder.
	/// </summary>
	public abstract class WorkingDirectoryTest : IDisposable
	{
		private string previous = Environment.CurrentDirectory;
		private string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		protected WorkingDirectoryTest() {
			Directory.CreateDirectory(Path.Combine(directory, "Config"));
			Environment.CurrentDirectory = directory;
		}

		public void Dispose() {
			Environment.CurrentDirectory = previous;
			Directory.Delete(directory, true);
		}
	}
}
