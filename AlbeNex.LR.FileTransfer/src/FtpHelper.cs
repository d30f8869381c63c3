using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using AlbeNex.LR.Common;
using FluentFTP;

namespace AlbeNex.LR.FileTransfer
{
	/// <summary>
	/// File access to the LR's file system over FTP (FluentFTP). The connection is opened on first
	/// use and reopened when the address or the credentials change.
	/// </summary>
	internal class FtpHelper : IDisposable
	{
		private const int BufferSize = 32 * 1024;

		private static readonly ILog log = LogManager.GetLogger();

		private FtpClient _client;
		private string _clientKey;

		/// <summary>
		/// Address of the LR (FTP port 21).
		/// </summary>
		public string IPAddress { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// Seconds to wait on connect; 0 keeps FluentFTP's default.
		/// </summary>
		public uint ConnectTimeout { get; set; }

		/// <summary>
		/// Raised while a file is downloaded or uploaded; setting Cancel stops the transfer with
		/// MUserCancelledException.
		/// </summary>
		public event EventHandler<LRFileTransferProgressEventArgs> TransferProgress;

		/// <summary>
		/// Lists a directory. A recursive listing is breadth first: the entries of a directory come
		/// before the entries of its subdirectories.
		/// </summary>
		public List<IFtpFileInfo> ListDirectory(string path, bool recursive)
		{
			FtpClient client = Client();
			List<IFtpFileInfo> result = new List<IFtpFileInfo>();
			Queue<string> directories = new Queue<string>();
			directories.Enqueue(path);
			while (directories.Count > 0)
			{
				foreach (FtpListItem item in client.GetListing(directories.Dequeue()))
				{
					if (item.Name == "." || item.Name == "..")
					{
						continue;
					}
					FtpFileInfo info = new FtpFileInfo(item);
					result.Add(info);
					if (recursive && info.IsDirectory)
					{
						directories.Enqueue(info.FullName);
					}
				}
			}
			return result;
		}

		public void DownloadFile(string remoteFile, string localFile, bool overwrite)
		{
			if (!overwrite && File.Exists(localFile))
			{
				MError.Throw("LocalFileExists", "localFile", localFile);
			}

			FtpClient client = Client();
			int size = (int)Math.Max(0, client.GetFileSize(remoteFile));
			using (Stream remote = client.OpenRead(remoteFile, FtpDataType.Binary, 0, size))
			using (Stream local = new FileStream(localFile, FileMode.Create, FileAccess.Write))
			{
				Copy(remote, local, remoteFile, size);
			}
		}

		public void UploadFile(string localFile, string remoteFile)
		{
			FtpClient client = Client();
			using (Stream local = new FileStream(localFile, FileMode.Open, FileAccess.Read))
			using (Stream remote = client.OpenWrite(remoteFile, FtpDataType.Binary, false))
			{
				Copy(local, remote, remoteFile, (int)local.Length);
			}
		}

		public void DeleteFile(string remoteFile)
		{
			Client().DeleteFile(remoteFile);
		}

		public void DeleteDirectory(string remoteDirectory)
		{
			Client().DeleteDirectory(remoteDirectory);
		}

		/// <summary>
		/// Creates the directory and any missing parents.
		/// </summary>
		public void CreateDirectory(string remoteDirectory)
		{
			Client().CreateDirectory(remoteDirectory, true);
		}

		/// <summary>
		/// True when an entry (file or directory) of this name exists in its parent directory.
		/// </summary>
		public bool FileExists(string remotePath)
		{
			string path = remotePath.TrimEnd('/');
			int slash = path.LastIndexOf('/');
			string parent = slash > 0 ? path.Substring(0, slash) : "/";
			string name = path.Substring(slash + 1);
			foreach (FtpListItem item in Client().GetListing(parent))
			{
				if (item.Name == name)
				{
					return true;
				}
			}
			return false;
		}

		public bool DirectoryExists(string remoteDirectory)
		{
			return Client().DirectoryExists(remoteDirectory);
		}

		public void Dispose()
		{
			if (_client != null)
			{
				_client.Dispose();
				_client = null;
			}
		}

		private FtpClient Client()
		{
			string key = IPAddress + "\n" + Username + "\n" + Password + "\n" + ConnectTimeout;
			if (_client != null && key != _clientKey)
			{
				Dispose();
			}
			if (_client == null)
			{
				_client = new FtpClient(IPAddress, new NetworkCredential(Username, Password));
				if (ConnectTimeout > 0)
				{
					_client.Config.ConnectTimeout = (int)(ConnectTimeout * 1000);
				}
				_clientKey = key;
			}
			if (!_client.IsConnected)
			{
				if (log.IsInfoEnabled)
					log.InfoFormat("FTP connect to {0} as {1}", IPAddress, Username);
				_client.Connect();
			}
			return _client;
		}

		private void Copy(Stream from, Stream to, string remoteFile, int size)
		{
			byte[] buffer = new byte[BufferSize];
			int done = 0;
			int read;
			while ((read = from.Read(buffer, 0, buffer.Length)) > 0)
			{
				to.Write(buffer, 0, read);
				done += read;

				EventHandler<LRFileTransferProgressEventArgs> handler = TransferProgress;
				if (handler != null)
				{
					LRFileTransferProgressEventArgs args = new LRFileTransferProgressEventArgs(remoteFile, done, size);
					handler(this, args);
					if (args.Cancel)
					{
						throw new MUserCancelledException();
					}
				}
			}
		}

		private class FtpFileInfo : IFtpFileInfo
		{
			public FtpFileInfo(FtpListItem item)
			{
				IsDirectory = item.Type == FtpObjectType.Directory;
				Name = item.Name;
				FullName = item.FullName;
				Size = (int)Math.Max(0, item.Size);
			}

			public bool IsDirectory { get; private set; }

			public string Name { get; private set; }

			public string FullName { get; private set; }

			public int Size { get; private set; }
		}
	}
}
