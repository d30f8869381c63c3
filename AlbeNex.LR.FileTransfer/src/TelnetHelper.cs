/*
 * Drives a remote shell over a TelnetConnection. Connect logs in as root and records whether the
 * login reported _qnx425; most other methods write one shell command line, read the reply and
 * return a result plus an out error string. Replies are cleaned by removing NUL characters,
 * splitting on CR and LF and dropping empty pieces, so the first line is normally the echoed
 * command and the last the "#" prompt. Most methods keep reading until that prompt appears. A
 * reply of exactly three lines usually means the command printed one message between echo and
 * prompt. All calls share one shell session, so the cd done by ChangeToEmbBinFolder stays in
 * effect for later commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.FileTransfer
{
    internal class TelnetHelper
    {
        private static readonly ILog _log = LogManager.GetLogger();
        /// <summary>
        /// Filled by Login's out argument inside Connect; UNameAll reads it to choose which
        /// space-separated field of uname -a to return.
        /// </summary>
        private bool _qnx425;
        private TelnetConnection _telnetConnection = new TelnetConnection(100, 1);

        /// <summary>
        /// Both values are passed unchanged to the TelnetConnection used by every command method.
        /// </summary>
        public TelnetHelper(int timeoutMsec = 100, int waitForCmdPromptRetryLimit = 1)
        {
            _telnetConnection = new TelnetConnection(timeoutMsec, waitForCmdPromptRetryLimit);
        }

        /// <summary>
        /// A null address returns false without any connection attempt; otherwise the address text
        /// goes to the string overload.
        /// </summary>
        public bool Connect(IPAddress ipAddress)
        {
            return ipAddress != null && Connect(ipAddress.ToString());
        }

        /// <summary>
        /// Returns true only when the connection is up and Login completes without throwing; any
        /// exception from Login is caught and reported as false. Because Login sets _qnx425, that
        /// flag only reflects the device after a successful Connect.
        /// </summary>
        public bool Connect(string ipAddress)
        {
            _telnetConnection.Connect(ipAddress);
            if (_telnetConnection.IsConnected)
                try
                {
                    _telnetConnection.Login("root", "PASSWORD_PLACEHOLDER", 500, out _qnx425);
                    return true;
                }
                catch
                {
                    return false;
                }
            return false;
        }

        public bool IsConnected => _telnetConnection.IsConnected;

        /// <summary>
        /// One shell word: the value in single quotes, each quote in it written as '\''.
        /// </summary>
        private static string ShellQuote(string value)
        {
            // For it's the result is 'it'\''s': the first quoted run closes, an escaped quote
            // follows, and a new quoted run opens, so the shell still sees a single word.
            return "'" + value.Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// Returns the names printed by ls -aL for dir, without . and ..; dir is inserted into the
        /// command unchanged. On every failure path the list is empty and error holds the reason.
        /// </summary>
        public List<string> ListAll(string dir, out string error)
        {
            var files = new List<string>();
            if (_telnetConnection.IsConnected)
            {
                var command = "ls -aL " + dir;
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                // For "ls -aL /tmp\r\na  b\r\n# " the lines are the echo, "a  b" and "# ", because
                // empty pieces between CR and LF are dropped.
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                // The first line must equal the command exactly; otherwise the text is not treated
                // as this command's output.
                if (lines.Count == 0 || lines[0] != command)
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return files;
                }
                // Keeps reading until the last line, trimmed, is the "#" prompt. The whole
                // accumulated text is re-split each time because a read can end in the middle of a
                // line.
                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }

                // Echo, one line containing "ls:", then prompt: that line is returned as the
                // error, with an empty list.
                if (lines.Count == 3 && lines[1].Contains("ls:"))
                {
                    error = lines[1];
                    return files;
                }
                // Lines between echo and prompt are the listing; each is split on single spaces,
                // so "a  b" yields "a" and "b" once empty pieces are dropped.
                for (var i = 1; i < lines.Count - 1; i++)
                {
                    var list = lines[i].ToString().Split(' ')
                        .Where(x => x != string.Empty && x.Trim() != "." && x.Trim() != "..").ToList();
                    files.AddRange(list);
                }
                error = string.Empty;
                return files;
            }
            error = "No Telnet Connection";
            return files;
        }

        /// <summary>
        /// Runs rm -R on the quoted path. Success needs exactly two lines, echo and prompt; three
        /// lines mean rm printed one message, which is returned as error.
        /// </summary>
        public bool RemoveRecursive(string file, out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "rm -R " + ShellQuote(file);
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0 || lines[0] != command)
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                if (lines.Count == 3)
                {
                    error = lines[1];
                    return false;
                }
                if (lines.Count == 2)
                {
                    error = string.Empty;
                    return true;
                }
            }
            // Also reached when the reply has any line count other than two or three, which then
            // reports this same message.
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Sends shutdown and reads once with Read(true, false); it does not loop for the prompt.
        /// </summary>
        public bool Shutdown(out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "shutdown";
                _telnetConnection.WriteLine(command);
                var lines = _telnetConnection.Read(true, false).Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                // A single line passes without comparison; with two or more lines the first must
                // be the echo. Nothing after the echo is inspected.
                if (lines.Count == 0 || (lines.Count != 1 && lines[0] != command))
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }
                error = string.Empty;
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Runs /etc/startlr.sh and checks only the echo in one read; the script's output and the
        /// prompt are not examined.
        /// </summary>
        public bool StartLR(out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "/etc/startlr.sh";
                _telnetConnection.WriteLine(command);
                var lines = _telnetConnection.Read(true, true).Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0 || lines[0] != command)
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }
                error = string.Empty;
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Returns the size in kilobytes from the first field of du's output, for example
        /// "1532\t/dir" yields 1532. The split is on spaces and tabs.
        /// A parse failure returns 0 with the "No Telnet Connection" message.
        /// </summary>
        public int DiskUsage(string dir, out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "du -sk " + ShellQuote(dir);
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0 || lines[0] != command)
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return 0;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                // The echo is not "#", so after the prompt loop there are at least two lines.
                // lines[1] is du's first output line, or the prompt itself when du printed
                // nothing, in which case parsing fails.
                var line = lines[1];
                // A number beyond int range also fails TryParse and takes the zero return.
                var parsedSpaces = line.Trim().Split(' ', '\t');
                int result;
                if (int.TryParse(parsedSpaces[0], out result))
                {
                    error = string.Empty;
                    return result;
                }
            }
            error = "No Telnet Connection";
            return 0;
        }

        /// <summary>
        /// Runs cp -R with both paths inserted into the command unchanged.
        /// </summary>
        public bool CopyRecursive(string dirSource, string dirDest, out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "cp -R " + dirSource + " " + dirDest;
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0 || lines[0] != command)
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                // A "cp:" message after the echo is a failure, reported by its first line.
                if (lines.Count >= 3 && lines[1].Contains("cp:"))
                {
                    error = lines[1];
                    return false;
                }
                // Any reply whose second line lacks "cp:", including several lines of other text,
                // counts as success.
                error = string.Empty;
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Sends sync and waits for the prompt; a single extra line between echo and prompt is
        /// taken as its error.
        /// </summary>
        public bool Sync(out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "sync";
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                // The same echo rule appears in the sed, chmod and slog2info methods: a first read
                // of exactly one line passes even if that line is not the echo, and the prompt
                // loop then reads the rest.
                if (lines.Count == 0 || (lines.Count != 1 && lines[0] != command))
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                // Exactly three lines means one printed line, returned as error; any other count
                // once the prompt arrives is success.
                if (lines.Count == 3)
                {
                    error = lines[1];
                    return false;
                }
                error = string.Empty;
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Returns one field of the uname -a output. The echo is not compared; the first line is
        /// assumed to be it.
        /// </summary>
        public string UNameAll(out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "uname -a";
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                // The Count guard means an empty first read skips the loop and falls to the
                // invalid-response error below.
                while (lines.Count > 0 && lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                // A "uname:" message in the middle line is the command's own error text, returned
                // with an empty result.
                if (lines.Count == 3 && lines[1].Contains("uname:"))
                {
                    error = lines[1];
                    return string.Empty;
                }
                if (lines.Count == 3)
                {
                    error = string.Empty;
                    // Splitting on single spaces keeps empty pieces, so doubled spaces shift
                    // positions. For "A B C D", index 2 gives "C", and with _qnx425 set, index 3
                    // gives "D". A line with fewer fields throws instead of setting error.
                    var spaces = lines[1].Split(' ');
                    if (_qnx425)
                    {
                        return spaces[3];
                    }
                    return spaces[2];
                }
                error = "Unable to parse response: invalid response returned.";
                return string.Empty;
            }
            error = "No Telnet Connection";
            return string.Empty;
        }

        /// <summary>
        /// mkdir -p creates missing parents and succeeds quietly when dir already exists; dir is
        /// inserted unchanged.
        /// </summary>
        public bool MakeDirectoryRecursive(string dir, out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "mkdir -p " + dir;
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0 || lines[0] != command)
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                // Failure is a "mkdir:" line right after the echo. Every line up to the prompt is
                // joined with newlines into error: echo, "mkdir: a", "b", "#" gives "mkdir: a", a
                // NewLine, then "b".
                if (lines.Count >= 3 && lines[1].Contains("mkdir:"))
                {
                    error = lines[1];
                    for (var i = 2; i < lines.Count - 1; i++)
                    {
                        error = error + Environment.NewLine + lines[i];
                    }
                    return false;
                }
                error = string.Empty;
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Edits /fs/etc/netmanager in place, replacing every occurrence of one path string with
        /// another. The ~ delimiter lets the slashes in both paths stand unescaped.
        /// </summary>
        public bool SedNetmanager(out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "sed -i -e 's~/fs/etc/net.cfg.upgrade~/etc/net.cfg~g' /fs/etc/netmanager";
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0 || (lines.Count != 1 && lines[0] != command))
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                // With three lines after the prompt loop, the middle one is sed's message and
                // becomes the error.
                if (lines.Count == 3)
                {
                    error = lines[1];
                    return false;
                }
                error = string.Empty;
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Rewrites the bin directory path inside /etc/startlr.sh in place. Qnx66 replaces one path
        /// with the other and Qnx70 replaces it back, so running the same type twice leaves the
        /// file as after the first run.
        /// </summary>
        public bool SedStartLr(OsType type, out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = string.Empty;
                switch (type)
                {
                    case OsType.Qnx66:
                        command = "sed -i -e 's~/root/mv300g/bin~/root/mv300m/bin~g' /etc/startlr.sh";
                        break;
                    case OsType.Qnx70:
                        command = "sed -i -e 's~/root/mv300m/bin~/root/mv300g/bin~g' /etc/startlr.sh";
                        break;
                    // Any other OsType value returns this error before anything is sent.
                    default:
                        error = "Invalid QNX Version Detected!";
                        return false;
                }
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0 || (lines.Count != 1 && lines[0] != command))
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                if (lines.Count == 3)
                {
                    error = lines[1];
                    return false;
                }
                error = string.Empty;
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Runs chmod with mode and file inserted unchanged, so mode is whatever text chmod
        /// accepts, symbolic or octal.
        /// </summary>
        public bool ChangeFileMode(string file, string mode, out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "chmod " + mode + " " + file;
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0 || (lines.Count != 1 && lines[0] != command))
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                // Any reply of three or more lines fails. The lines between echo and prompt are
                // joined with ": ", so echo, "chmod: x", "y", "#" gives "chmod: x: y".
                if (lines.Count >= 3)
                {
                    error = lines[1];
                    for (var i = 2; i < lines.Count - 1; i++)
                    {
                        error = error + ": " + lines[i];
                    }
                    return false;
                }
                error = string.Empty;
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Redirects slog2info's standard output to s2i.txt under logFolder on the device, and
        /// RemoveSlog2InfoFile deletes the same path. Because standard output goes to the file,
        /// only error text can appear between echo and prompt.
        /// </summary>
        public bool WriteSlog2InfoToFile(string logFolder, out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "slog2info > " + logFolder + "/s2i.txt";
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, false);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0 || (lines.Count != 1 && lines[0] != command))
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, false);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                if (lines.Count == 3)
                {
                    error = lines[1];
                    return false;
                }
                error = string.Empty;
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Builds the same logFolder + "/s2i.txt" path as WriteSlog2InfoToFile and removes it
        /// through RemoveRecursive, which quotes the path.
        /// </summary>
        public bool RemoveSlog2InfoFile(string logFolder, out string error)
        {
            return RemoveRecursive(logFolder + "/s2i.txt", out error);
        }

        /// <summary>
        /// Reads a version string embedded in the dsphelper binary and parses its first three
        /// dot-separated numbers. The outs are zeroed first, but fields parsed before a failing one
        /// keep their values.
        /// </summary>
        public bool GetFwVersion(out uint major, out uint minor, out uint rev, out string error)
        {
            major = 0;
            minor = 0;
            rev = 0;
            if (_telnetConnection.IsConnected)
            {
                // The pipeline keeps printable strings containing the marker, sorts them on the
                // text before the first ':', and keeps the text after ": ". It then joins those
                // lines with commas and prints the second comma-separated field left-aligned in 14
                // columns.
                var command = "strings /root/mv400/bin/dsphelper | grep __NMI__ | sort -t':' -k1,1 | awk -F': ' '{print $2}' | paste -sd \",\" - | awk -v fil=\"$fil\" -F',' '{printf(\"%-14s\\n\", $2);}'";
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, true);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                // && binds tighter than ||, so this fails only for no lines or for a single line
                // that is not the echo. A reply of several lines is not echo-checked.
                if (lines.Count == 0 || lines.Count == 1 && lines[0] != command)
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, true);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                // Exactly three lines are expected: echo, one version line, prompt.
                if (lines.Count == 3)
                {
                    error = string.Empty;
                    // Lines contain no CR or LF after the earlier split, so this yields just that
                    // line.
                    var spaces = lines[1].Split('\r', '\n').Where(x => x != string.Empty).ToList();
                    if (spaces.Count != 1)
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    var dots = spaces[0].Split(' ', '.').Where(x => x != string.Empty).ToList();
                    if (dots.Count < 4)
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    if (!uint.TryParse(dots[0], out major))
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    if (!uint.TryParse(dots[1], out minor))
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    if (!uint.TryParse(dots[2], out rev))
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    return true;
                }
                error = "Unable to parse response: invalid response returned.";
                return false;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Same pipeline and parsing as GetFwVersion, run on the test binary, with the fourth piece
        /// parsed into build. The command text appears twice, in WriteLine and in the echo
        /// comparison, so both copies must change together.
        /// </summary>
        public bool GetTestVersion(out uint major, out uint minor, out uint rev, out uint build, out string error)
        {
            major = 0;
            minor = 0;
            rev = 0;
            build = 0;
            if (_telnetConnection.IsConnected)
            {
                _telnetConnection.WriteLine("strings /root/mv400/bin/test | grep __NMI__ | sort -t':' -k1,1 | awk -F': ' '{print $2}' | paste -sd \",\" - | awk -v fil=\"$fil\" -F',' '{printf(\"%-14s\\n\", $2);}'");
                var response = _telnetConnection.Read(false, true);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0 || lines.Count == 1 && lines[0] != "strings /root/mv400/bin/test | grep __NMI__ | sort -t':' -k1,1 | awk -F': ' '{print $2}' | paste -sd \",\" - | awk -v fil=\"$fil\" -F',' '{printf(\"%-14s\\n\", $2);}'")
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }

                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, true);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                if (lines.Count == 3)
                {
                    error = string.Empty;
                    var spaces = lines[1].Split('\r', '\n').Where(x => x != string.Empty).ToList();
                    if (spaces.Count != 1)
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    var dots = spaces[0].Split(' ', '.').Where(x => x != string.Empty).ToList();
                    if (dots.Count < 4)
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    if (!uint.TryParse(dots[0], out major))
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    if (!uint.TryParse(dots[1], out minor))
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    if (!uint.TryParse(dots[2], out rev))
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    if (!uint.TryParse(dots[3], out build))
                    {
                        error = "Unable to parse response: invalid response returned.";
                        return false;
                    }
                    return true;
                }
                error = "Unable to parse response: invalid response returned.";
                return false;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Changes into the bin folder first, then pipes a scripted session into the test tool:
        /// "mts", the g command, and two "q" lines to exit. An axis is added only when its velocity
        /// is positive, tagged 1 for az, 2 for el and 3 for fs. Doubles are formatted with the
        /// invariant culture, so the decimal separator is always a dot. Success only
        /// means the prompt came back, since the tool's output is not checked.
        /// </summary>
        public bool RunDebugStreamToFileTest(double elPos, double elVel, double elAcc, double azPos, double azVel, double azAcc, double fsPos, double fsVel, double fsAcc, uint debugMode, double delayTime, double extraTime, out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                // The cd persists in the shared shell, so the test tool then runs with
                // /root/mv400/bin as its working directory.
                if (!ChangeToEmbBinFolder(out error))
                {
                    return false;
                }

                // With debugMode 1, delayTime 0.5 and extraTime 2, and only azVel 10 positive, the
                // line becomes "g 1 0.5 2 1 azPos 10 azAcc" with those values filled in.
                var testCommand = string.Format(CultureInfo.InvariantCulture, "g {0} {1} {2}", debugMode, delayTime, extraTime);

                if (azVel > 0)
                {
                    testCommand += string.Format(CultureInfo.InvariantCulture, " 1 {0} {1} {2}", azPos, azVel, azAcc);
                }

                if (elVel > 0)
                {
                    testCommand += string.Format(CultureInfo.InvariantCulture, " 2 {0} {1} {2}", elPos, elVel, elAcc);
                }

                if (fsVel > 0)
                {
                    testCommand += string.Format(CultureInfo.InvariantCulture, " 3 {0} {1} {2}", fsPos, fsVel, fsAcc);
                }

                // The brace group feeds one line per echo to the test tool's standard input,
                // ending with the two q lines.
                var command = "{ echo mts; echo " + testCommand + "; echo q; echo q; } | /root/mv400/bin/test";
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, true);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                // Only emptiness is checked here; the echo of this long line is never compared.
                if (lines.Count == 0)
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }
                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, true);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                error = "";
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }

        /// <summary>
        /// Changes the working directory of the shared shell session, so later commands on this
        /// connection run from /root/mv400/bin. Neither the echo nor any cd message is checked, so
        /// this returns true once the prompt comes back, even if the cd printed an error.
        /// </summary>
        public bool ChangeToEmbBinFolder(out string error)
        {
            if (_telnetConnection.IsConnected)
            {
                var command = "cd /root/mv400/bin";
                _telnetConnection.WriteLine(command);
                var response = _telnetConnection.Read(false, true);
                var lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                if (lines.Count == 0)
                {
                    error = "Unable to parse response: incorrect command echo.";
                    return false;
                }
                while (lines[lines.Count - 1].Trim() != "#")
                {
                    response += _telnetConnection.Read(false, true);
                    lines = response.Replace("\0", "").Split('\r', '\n').Where(x => x != string.Empty).ToList();
                }
                error = "";
                return true;
            }
            error = "No Telnet Connection";
            return false;
        }
    }
}
