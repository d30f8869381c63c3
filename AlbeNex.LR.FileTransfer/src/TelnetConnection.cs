using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AlbeNex.LR.FileTransfer
{
	/// <summary>
	/// A small telnet client (RFC 854) for the LR's QNX shell on port 23: it answers option
	/// negotiation (accepting the server's echo and suppress-go-ahead, refusing the rest), logs in,
	/// writes command lines and reads what the shell sends back.
	/// </summary>
	internal class TelnetConnection
	{
		private const int Port = 23;

		private const byte IAC = 255, DONT = 254, DO = 253, WONT = 252, WILL = 251, SB = 250, SE = 240;
		private const byte OPT_ECHO = 1, OPT_SGA = 3;

		/// <summary>
		/// The shell prompt of the root user.
		/// </summary>
		private const string Prompt = "#";

		private readonly int _timeoutMs;
		private readonly int _waitForCmdPromptRetryLimit;
		private TcpClient _tcp;

		/// <param name="timeoutMs">Time to wait for more output before a read returns.</param>
		/// <param name="waitForCmdPromptRetryLimit">How many more waits a read makes for the prompt.</param>
		public TelnetConnection(int timeoutMs, int waitForCmdPromptRetryLimit)
		{
			_timeoutMs = Math.Max(1, timeoutMs);
			_waitForCmdPromptRetryLimit = Math.Max(0, waitForCmdPromptRetryLimit);
		}

		public bool IsConnected
		{
			get { return _tcp != null && _tcp.Connected; }
		}

		/// <summary>
		/// Opens the connection; on failure IsConnected stays false.
		/// </summary>
		public void Connect(string host)
		{
			Close();
			TcpClient tcp = new TcpClient();
			try
			{
				IAsyncResult ar = tcp.BeginConnect(host, Port, null, null);
				if (!ar.AsyncWaitHandle.WaitOne(Math.Max(_timeoutMs, 5000)))
				{
					tcp.Close();
					return;
				}
				tcp.EndConnect(ar);
				_tcp = tcp;
			}
			catch (SocketException)
			{
				tcp.Close();
			}
		}

		public void Close()
		{
			if (_tcp != null)
			{
				_tcp.Close();
				_tcp = null;
			}
		}

		/// <summary>
		/// Logs in and waits for the shell prompt; throws when a step does not come within
		/// loginTimeoutMs. qnx425 tells whether the login banner names QNX 4.25.
		/// </summary>
		public void Login(string username, string password, int loginTimeoutMs, out bool qnx425)
		{
			string banner = ReadUntil(s => s.TrimEnd().EndsWith("login:", StringComparison.OrdinalIgnoreCase), loginTimeoutMs);
			if (banner == null)
				throw new TimeoutException("No login prompt from telnet server");
			qnx425 = banner.Contains("4.25");

			WriteLine(username);
			if (ReadUntil(s => s.TrimEnd().EndsWith("assword:", StringComparison.OrdinalIgnoreCase), loginTimeoutMs) == null)
				throw new TimeoutException("No password prompt from telnet server");

			WriteLine(password);
			string answer = ReadUntil(s => s.TrimEnd().EndsWith(Prompt) || s.IndexOf("incorrect", StringComparison.OrdinalIgnoreCase) >= 0, loginTimeoutMs);
			if (answer == null || !answer.TrimEnd().EndsWith(Prompt))
				throw new UnauthorizedAccessException("Telnet login failed" + (answer == null ? string.Empty : ": " + answer.Trim()));
		}

		public void WriteLine(string command)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(command.Replace("\xFF", "\xFF\xFF") + "\r\n");
			_tcp.GetStream().Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Returns the output that arrives until the shell goes quiet. Unless noWaitForPrompt is
		/// set, the read waits up to the retry limit more times for the prompt; a long command
		/// waits ten times as long each time.
		/// </summary>
		public string Read(bool noWaitForPrompt, bool longCommand)
		{
			StringBuilder sb = new StringBuilder();
			ReadAvailable(sb, _timeoutMs);
			if (!noWaitForPrompt)
			{
				int wait = longCommand ? _timeoutMs * 10 : _timeoutMs;
				for (int retry = 0; retry < _waitForCmdPromptRetryLimit && !sb.ToString().TrimEnd().EndsWith(Prompt); retry++)
				{
					ReadAvailable(sb, wait);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads until done(text) holds, giving up (null) after timeoutMs without new output.
		/// </summary>
		private string ReadUntil(Func<string, bool> done, int timeoutMs)
		{
			StringBuilder sb = new StringBuilder();
			while (!done(sb.ToString()))
			{
				if (!ReadAvailable(sb, timeoutMs))
				{
					return done(sb.ToString()) ? sb.ToString() : null;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Appends what arrives, waiting up to waitMs for the first bytes and then as long as more
		/// keep coming within the time-out. Returns whether anything arrived.
		/// </summary>
		private bool ReadAvailable(StringBuilder sb, int waitMs)
		{
			if (!IsConnected)
				return false;
			NetworkStream stream = _tcp.GetStream();
			bool any = false;
			Stopwatch sw = Stopwatch.StartNew();
			int limit = waitMs;
			while (sw.ElapsedMilliseconds < limit)
			{
				if (!stream.DataAvailable)
				{
					Thread.Sleep(10);
					continue;
				}
				byte[] buffer = new byte[4096];
				int n = stream.Read(buffer, 0, buffer.Length);
				if (n <= 0)
				{
					Close();
					break;
				}
				any |= Parse(buffer, n, sb);
				sw.Restart();
				limit = _timeoutMs;
			}
			return any;
		}

		/// <summary>
		/// Adds the text in buffer to sb and answers the option negotiation in it.
		/// </summary>
		private bool Parse(byte[] buffer, int count, StringBuilder sb)
		{
			List<byte> reply = new List<byte>();
			bool text = false;
			for (int i = 0; i < count; i++)
			{
				byte b = buffer[i];
				if (b != IAC)
				{
					sb.Append((char)b);
					text = true;
					continue;
				}
				if (++i >= count)
					break;
				byte cmd = buffer[i];
				if (cmd == IAC)
				{
					sb.Append((char)IAC);
					text = true;
				}
				else if (cmd == DO || cmd == DONT || cmd == WILL || cmd == WONT)
				{
					if (++i >= count)
						break;
					byte option = buffer[i];
					bool accept = option == OPT_ECHO || option == OPT_SGA;
					if (cmd == WILL)
						reply.AddRange(new byte[] { IAC, accept ? DO : DONT, option });
					else if (cmd == DO)
						reply.AddRange(new byte[] { IAC, option == OPT_SGA ? WILL : WONT, option });
				}
				else if (cmd == SB)
				{
					// Skip the subnegotiation up to IAC SE.
					while (i + 1 < count && !(buffer[i] == IAC && buffer[i + 1] == SE))
						i++;
					i++;
				}
			}
			if (reply.Count > 0)
				_tcp.GetStream().Write(reply.ToArray(), 0, reply.Count);
			return text;
		}
	}
}
