using System;
using System.Collections.Generic;
using System.IO;
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.FileTransfer;
using Xunit;

namespace Contracts.Tests
{
	public class CabinetTests : IDisposable
	{
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "cabtest-" + Guid.NewGuid().ToString("N"));

		public CabinetTests()
		{
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			Directory.Delete(_dir, true);
		}

		private string WriteCab(Dictionary<string, string> files)
		{
			string cab = Path.Combine(_dir, "backup.cab");
			CabOut cabOut = new CabOut();
			cabOut.Open(cab);
			foreach (var file in files)
			{
				string local = Path.Combine(_dir, Guid.NewGuid().ToString("N"));
				File.WriteAllText(local, file.Value);
				cabOut.AddFile(local, file.Key);
				// The caller may delete its file as soon as it has been added.
				File.Delete(local);
			}
			cabOut.Close();
			// Closing again (as LRFileUtility.BackupDirectory does) must not fail.
			cabOut.Close();
			return cab;
		}

		[Fact]
		public void CabWrittenByCabOutIsReadBackByCabIn()
		{
			var files = new Dictionary<string, string>
			{
				{ "/root/mv300/settings/dspparms.cfg", "[DSP]\nGain=3\n" },
				{ "/root/etc/hosts", "127.0.0.1 localhost\n" },
			};
			string cab = WriteCab(files);

			var read = new Dictionary<string, string>();
			CabIn cabIn = new CabIn();
			cabIn.Open(cab);
			Assert.Equal(2, cabIn.GetNumFiles());
			cabIn.ExtractOpen += (s, a) => a.FileName = Path.Combine(_dir, "out" + read.Count);
			cabIn.ExtractClose += (s, a) => read.Add(a.StoreName, File.ReadAllText(a.FileName));
			cabIn.Extract();
			cabIn.Close();

			Assert.Equal(files, read);
		}

		[Fact]
		public void FileWithoutNameIsSkippedAndCloseHandlerErrorStopsExtraction()
		{
			string cab = WriteCab(new Dictionary<string, string> { { "a/skip.txt", "1" }, { "a/stop.txt", "2" }, { "a/never.txt", "3" } });

			var closed = new List<string>();
			CabIn cabIn = new CabIn();
			cabIn.Open(cab);
			cabIn.ExtractOpen += (s, a) => a.FileName = a.StoreName.EndsWith("skip.txt") ? null : Path.Combine(_dir, Path.GetFileName(a.StoreName));
			cabIn.ExtractClose += (s, a) =>
			{
				closed.Add(a.StoreName);
				a.Exception = new InvalidOperationException("upload failed");
			};
			var ex = Assert.Throws<InvalidOperationException>(() => cabIn.Extract());
			cabIn.Close();

			Assert.Equal("upload failed", ex.Message);
			Assert.Equal(new[] { "a/stop.txt" }, closed);
		}
	}
}
