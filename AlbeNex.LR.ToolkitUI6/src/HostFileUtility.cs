using System;
using System.IO;
using System.Net;
using System.Text;
using AlbeNex.LR.Common;
using AlbeNex.LR.FileTransfer;

namespace AlbeNex.LR.ToolkitUI6
{
	/// <summary>
	/// Provides low-level access to common host configuration file of interest.
	/// </summary>
	internal class HostFileUtility
	{
		private LRFileUtility _fileUtility = new LRFileUtility();
		string _embeddedDirectory = String.Empty;
		bool _isConnected = false;
		
		/// <summary>
		/// If the credentials fail to set up, the embedded directory stays empty. Later calls still
		/// try their transfers and fail there.
		/// </summary>
		internal HostFileUtility(IPAddress ipAddress)
		{
			_fileUtility.LRAddress = ipAddress;
			_isConnected = _fileUtility.SetupUsernamePassword();
			if (!_isConnected)
				return;

			_embeddedDirectory = _fileUtility.GetEmbeddedDirectory();
		}
		
		//
		// hosts file
		//

		//supporting methods
		private void GetHostsFile(string destinationFileName)
		{
			_fileUtility.BackupLRFile(@"/root/etc/hosts", destinationFileName);
		}
		private void SendHostsFile(string sourceFileName)
		{
			_fileUtility.RestoreLRFile(sourceFileName, @"/root/etc/hosts");
		}

		//public methods
		public ValidateHostsFileResult ValidateHostsFile(IPAddress address)
		{
			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//get hosts file
				GetHostsFile(fileName);

				//ip address lines all start with 0-9
				var startChars = "0123456789";
				var foundAddress = false;

                //open hosts file
                using (var sr = new StreamReader(fileName))
                {
                    var line = string.Empty;

                    //iterate lines
                    while ((line = sr.ReadLine()) != null)
                    {
                        line = line.Trim();

                        //handle ipaddress (node and ip address combination) lines
                        if (line.Length > 0 && startChars.Contains(Convert.ToString(line[0])))
                        {
                            //hosts files are in the form: "<ipaddress> <nodeaddress>"
                            var htokens = line.Split(new char[] { ' ', '\t' },
                                StringSplitOptions.RemoveEmptyEntries);
                            //verify form
                            if (htokens.Length > 1 && address.ToString().Equals(htokens[0]))
                                //new ip address
                            {
                                // A second exact match returns at once, without reading the rest
                                // of the file.
                                if (foundAddress) //only one ip address allowed
                                    return ValidateHostsFileResult.MultipleAddressInHostsFile;

                                foundAddress = true;
                            }
                        }
                    }
                }

                if (!foundAddress)
				{
					return ValidateHostsFileResult.AddressNotInHostsFile;
				}
			}
			finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
			return ValidateHostsFileResult.HostsFileValid;
		}

		/// <summary>
		/// Returns the number from the first line whose address matches and whose second token
		/// parses after "node" is removed. For example, "node102" gives 102.
		/// </summary>
		public int GetHostsFileNodeNumber(IPAddress ipAddress)
		{
			var nodeNumber = -1;
			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//get hosts file
				GetHostsFile(fileName);


                //ip address lines all start with 0-9
                var startChars = "0123456789";

                //open hosts file
                using (var sr = new StreamReader(fileName))
                {
                    var line = String.Empty;

                    //iterate lines
                    while ((line = sr.ReadLine()) != null)
                    {
                        //trim start/end
                        line = line.Trim();

                        //handle ipaddress (node and ip address combination) lines
                        if (line.Length > 0 && startChars.Contains(Convert.ToString(line[0])))
                        {
                            //hosts files are in the form: "<ipaddress> <nodeaddress>"
                            var htokens = line.Split(new char[] { ' ', '\t' },
                                StringSplitOptions.RemoveEmptyEntries);
                            //verify form
                            if (htokens.Length > 1 && ipAddress.ToString().Equals(htokens[0]) //old ip address
                                                   && int.TryParse(htokens[1].ToLower().Replace("node", ""),
                                                       out nodeNumber)) //new node number
                            {
                                return nodeNumber;
                            }

                        }
                    }
                }

            }
            finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
			return nodeNumber;
		}

		// get ipaddress from node number
		private IPAddress GetHostsFileIPAddress(int nodeNumber)
		{
			IPAddress ipaddress = null;
			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//get hosts file
				GetHostsFile(fileName);


                //ip address lines all start with 0-9
                var startChars = "0123456789";

                //open hosts file
                using (var sr = new StreamReader(fileName))
                {
                    var line = String.Empty;

                    //iterate lines
                    while ((line = sr.ReadLine()) != null)
                    {
                        //trim start/end
                        line = line.Trim();

                        //handle ipaddress (node and ip address combination) lines
                        if (line.Length > 0 && startChars.Contains(Convert.ToString(line[0])))
                        {
                            //hosts files are in the form: "<ipaddress> <nodeaddress>"
                            var htokens = line.Split(new char[] { ' ', '\t' },
                                StringSplitOptions.RemoveEmptyEntries);
                            //verify form
                            if (htokens.Length > 1 && ("node" + nodeNumber.ToString()) == htokens[1] //old ip address
                                && IPAddress.TryParse(htokens[0], out ipaddress)) //new node number
                            {
                                return ipaddress;
                            }

                        }
                    }
                }

            }
            finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
			return ipaddress;
		}
		
		//manage ip address as new node number; assume two columns
		public void SetHostsFileIPAddressNodeNumber(IPAddress iPAddress, int nodeNumber)
		{
			//check for conforming ipaddress
			if (iPAddress == null)
			{
				MError.Throw("InvalidInput", "function", "SetHostsFileIPAddress", "param", "newIPAddress", "value", "<null>");
			}
			if (nodeNumber < 0 || nodeNumber > 65535)
			{
				MError.Throw("InvalidInput", "function", "SetHostsFileIPAddress", "param", "ipAddress", "value", "invalid");
			}

			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//create new hosts file
				StringBuilder sb = new StringBuilder();
				sb.Append("#");
				sb.Append("\n");
				sb.Append("# Host Database");
				sb.Append("\n");
				sb.Append("# This file should contain the addresses and aliases");
				sb.Append("\n");
				sb.Append("# for local hosts that share this file.");
				sb.Append("\n");
				sb.Append("# It is used only for \"ifconfig\" and other operations");
				sb.Append("\n");
				sb.Append("# before the nameserver is started.");
				sb.Append("\n");
				sb.Append("#");
				sb.Append("\n");
				sb.Append("#");
				sb.Append("\n");
				sb.Append("127.1\t\tlocalhost localhost.my.domain");
				sb.Append("\n");
				sb.Append("#");
				sb.Append("\n");
				sb.Append("# Imaginary network.");
				sb.Append("\n");
				sb.Append("10.2\t\tmyname.my.domain myname");
				sb.Append("\n");
				sb.Append("10.3\t\tmyfriend.my.domain myfriend");
				sb.Append("\n");
				//append the new ip address followed by a space and then the node
				//eg: 
				// 10.255.1.102     node102
				sb.Append(iPAddress.ToString() + "     node" + nodeNumber.ToString());
				sb.Append("\n");

				//write hosts file
				using (var sw = new StreamWriter(fileName, false, Encoding.ASCII))
                    sw.Write(sb.ToString());

                //send hosts file
                SendHostsFile(fileName);

				//loop back end check
				var retrievedNodeNumber = GetHostsFileNodeNumber(iPAddress);
				var retrievedIPAddress = GetHostsFileIPAddress(nodeNumber);
				if (retrievedIPAddress == null || !retrievedIPAddress.Equals(iPAddress))
				{
					MError.Throw("SetHostsFileIPAddressNodeNumberFailed");
				}
				if (retrievedNodeNumber != nodeNumber)
				{
					MError.Throw("SetHostsFileIPAddressNodeNumberFailed");
				}
			}
			finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
		}

		/// <summary>
		/// Rewrites only address lines whose address is the old one, and keeps all other lines,
		/// though every line is trimmed. No match throws before anything is sent.
		/// </summary>
		public void ReplaceHostsFileIPAddress(IPAddress newIPAddress, IPAddress oldIPAddress)
		{
			//check for conforming ipaddress
			if (newIPAddress == null)
			{
				MError.Throw("InvalidInput", "function", "SetHostsFileIPAddress", "param", "newIPAddress", "value", "<null>");
			}

			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//get hosts file
				GetHostsFile(fileName);

				//ip address lines all start with 0-9
				var startChars = "0123456789";
				//keep track of old ip address
				var replacedOldAddress = false;

                //find old ipaddress in new StringBuilder
                var sb = new StringBuilder();
                using (var sr = new StreamReader(fileName))
                {
                    var line = String.Empty;

                    //iterate lines
                    while ((line = sr.ReadLine()) != null)
                    {
                        //trim start/end
                        line = line.Trim();

                        //handle ipaddress (node and ip address combination) lines
                        if (line.Length > 0 && startChars.Contains(Convert.ToString(line[0])) //ip address
                                            && line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)[0] == oldIPAddress.ToString()) //old ip address
                        {
                            //hosts files are in the form: "<ipaddress> <nodeaddress>"
                            line = newIPAddress.ToString() + line.Substring(oldIPAddress.ToString().Length);
                            //old ip address element has been changed to the new
                            replacedOldAddress = true;
                        }

                        //append each line
                        sb.Append(line);
                        sb.Append("\n");
                    }
                }

                //make sure old ip address was replaced properly; otherwise warn user
                if (!replacedOldAddress)
				{
					MError.Throw("IPAddressNotFoundInHostsFile", "ipAddress", oldIPAddress.ToString());
				}

				//write replaced hosts file
				using (var sw = new StreamWriter(fileName, false, Encoding.ASCII))
                    sw.Write(sb.ToString());

                //send hosts file
                SendHostsFile(fileName);

				//check for ipaddress
				if (ValidateHostsFile(newIPAddress) == ValidateHostsFileResult.AddressNotInHostsFile)
				{
					MError.Throw("ReplaceHostsFileIPAddressFailed");
				}
			}
			finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
		}

		//nodenumber embedded in hosts file IPAddress line
		public bool CheckHostsFileNodeNumber(IPAddress ipAddress, int nodeNumber)
		{
			var fileName = String.Empty;
			int aNodeNumber;

			try
			{
				//create temp files
				fileName = Path.GetTempFileName();

				//get hosts file
				GetHostsFile(fileName);


                //ip address lines all start with 0-9
                var startChars = "0123456789";

                //open source file
                using (var sr = new StreamReader(fileName))
                {
                    var line = String.Empty;

                    //iterate lines
                    while ((line = sr.ReadLine()) != null)
                    {
                        //trim ends
                        line = line.Trim();

                        //handle ipaddress (node and ip address combination) lines
                        if (line.Length > 0 && startChars.Contains(Convert.ToString(line[0])))
                        {
                            //hosts files are in the form: "<ipaddress> <nodeaddress>"
                            var htokens = line.Split(new char[] { ' ', '\t' },
                                StringSplitOptions.RemoveEmptyEntries);
                            //verify form
                            if (htokens.Length > 1
                                && ipAddress.ToString().Equals(htokens[0]) //old ip address
                                && int.TryParse(htokens[1].ToLower().Replace("node", ""), out aNodeNumber) //node number
                                && nodeNumber == aNodeNumber) // check node number
                            {
                                return true;
                            }
                        }
                    }
                }

            }
            finally
			{
				//delete all temp files
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
			return false;
		}


		// 
		// tcpip file
		//
		private void GetTcpIpFile(string destinationFileName, int nodeNumber)
		{
			// There is one tcpip file per node, named by its node number.
			_fileUtility.BackupLRFile(@"/root/etc/config/bin/tcpip." + nodeNumber.ToString(), destinationFileName);
		}
		private void SendTcpIpFile(string sourceFileName, int nodeNumber)
		{
			_fileUtility.RestoreLRFile(sourceFileName, @"/root/etc/config/bin/tcpip." + nodeNumber.ToString());
		}

		public IPAddress GetTcpIpFileNetMask(int nodeNumber)
		{
			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//get tcpip file
				GetTcpIpFile(fileName, nodeNumber);

				return GetNetMaskFromFile(fileName);
			}
			finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
		}		

		//for getting netmask from scripted files
		public IPAddress GetScriptedNetMask(string sourceFileName)
		{
			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//get scripted file - tcpip like
				_fileUtility.BackupLRFile(sourceFileName, fileName);

				return GetNetMaskFromFile(fileName);
			}
			finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
		}
		
		//common
		private IPAddress GetNetMaskFromFile(string fileName)
		{
			IPAddress netMask = null;
            using (var sr = new StreamReader(fileName))
            {
                var line = String.Empty;
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0 && line.ToLower().Contains("netmask"))
                    {
                        var tokens = line.Split(new char[] {' '});
                        if (tokens.Length > 1)
                        {
                            for (var tok = 0; tok < tokens.Length - 1; tok++)
                            {
                                if (tokens[tok].ToLower().Trim().Equals("netmask"))
                                {
                                    if (IPAddress.TryParse(tokens[tok + 1].Trim(), out netMask))
                                    {
                                        return netMask;
                                    }

                                    if (IPAddress.TryParse("0x" + tokens[tok + 1].Trim(), out netMask))
                                    {
                                        return netMask;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return netMask;
		}
		
		//common
		public void SetTcpIpFileNetMask(IPAddress netMask, int nodeNumber)
		{
			if (netMask == null)
			{
				MError.Throw("InvalidInput", "function", "SetTcpIpFileNetMask", "param", "netMask", "value", "<null>");
			}

			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//get tcpip file
				GetTcpIpFile(fileName, nodeNumber);
				
				bool contained = false;
				var sb = new StringBuilder();
                using (var sr = new StreamReader(fileName))
                {
                    var line = String.Empty;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.ToLower().Contains("netmask"))
                        {
                            line = "/usr/ucb/ifconfig en1 netmask " + netMask.ToString();
                            contained = true;
                        }

                        sb.Append(line);
                        sb.Append("\n");
                    }

                    if (!contained)
                    {
                        sb.Append("/usr/ucb/ifconfig en1 netmask " + netMask.ToString());
                        sb.Append("\n");
                    }
                }

                //write tcpip file
                using (var sw = new StreamWriter(fileName, false, Encoding.ASCII))
                    sw.Write(sb.ToString());

                //disburse modified file
                SendTcpIpFile(fileName, nodeNumber);
				
				//reload and check - netmask
				var retrievedNetMask = GetTcpIpFileNetMask(nodeNumber);
				if (retrievedNetMask == null || !retrievedNetMask.Equals(netMask))
				{
					MError.Throw("SetTcpIpFileNetMaskFailed");
				}

			}
			finally
			{
				//delete temp files
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
		}

		//remove netmask from existing tcpip file
		public void RemoveTcpIpFileNetMask(int nodeNumber)
		{
			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//get tcpip file
				GetTcpIpFile(fileName, nodeNumber);

				var sb = new StringBuilder();
                using (var sr = new StreamReader(fileName))
                {
                    var line = String.Empty;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Removes only lines with this exact command prefix, compared in lower
                        // case. Any other netmask line that remains makes the verification below
                        // throw.
                        if (!line.ToLower().Contains(@"/usr/ucb/ifconfig en1 netmask "))
                        {
                            sb.Append(line);
                            sb.Append("\n");
                        }
                    }
                }

                using (var sw = new StreamWriter(fileName, false, Encoding.ASCII))
                    sw.Write(sb.ToString());

                SendTcpIpFile(fileName, nodeNumber);

				var retrievedNetMask = GetTcpIpFileNetMask(nodeNumber);
				if (retrievedNetMask != null)
				{
					MError.Throw("RemoveTcpIpFileNetMaskFailed");
				}

			}
			finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
		}
		
		/// <summary>
		/// Existence is judged only by whether the download succeeds. Any error, including a
		/// connection error, gives false.
		/// </summary>
		public bool CheckForTcpIpFile(int nodeNumber)
		{
			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				GetTcpIpFile(fileName, nodeNumber);
			}
			catch
			{
				return false;
			}
			finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
			return true;
		}
		
		// 
		// install file
		//
		private void GetInstallFile(string destinationFileName)
		{
			_fileUtility.BackupLRFile(@"/root/boot/build/install.1", destinationFileName);
		}
		private void SendInstallFile(string sourceFileName)
		{
			_fileUtility.RestoreLRFile(sourceFileName, @"/root/boot/build/install.1");
		}

		/// <summary>
		/// Each line holding the Proc32 -l marker is rewritten with the new node. The file must
		/// hold at least one, or this throws before anything is sent. The node must be in 0..65535.
		/// </summary>
		public void SetInstallFileNodeNumber(int newNodeNumber)
		{
			if (newNodeNumber < 0 || newNodeNumber > 65535)
			{
				MError.Throw("InvalidInput", "function", "SetHostsFileIPAddress", "param", "ipAddress", "value", "invalid");
			}

			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//get install file
				GetInstallFile(fileName);
				bool contained = false;

                //find node number in new stringbuilder
                var sb = new StringBuilder();
                using (var sr = new StreamReader(fileName))
                {
                    var line = string.Empty;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.Contains("$ /boot/sys/Proc32 -l"))
                        {
                            line = "$ /boot/sys/Proc32 -l " + newNodeNumber.ToString();
                            contained = true;
                        }

                        sb.Append(line);
                        sb.Append("\n");
                    }
                }

                //check 
                if (!contained)
                {
                    MError.Throw("InstallFileError");
                }

                //write modified file
                using (var sw = new StreamWriter(fileName, false, Encoding.ASCII))
                    sw.Write(sb.ToString());

                //disburse new file
                SendInstallFile(fileName);

				//check for new node number
				if (GetInstallFileNodeNumber() != newNodeNumber)
				{
					MError.Throw("SetInstallFileNodeNumberFailed");
				}
			}
			finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
		}
		/// <summary>
		/// Returns -1 when no marker line is found.
		/// </summary>
		public int GetInstallFileNodeNumber()
		{
			var nodeNumber = -1;
			var fileName = String.Empty;
			try
			{
				//create temp file
				fileName = Path.GetTempFileName();

				//get install file
				GetInstallFile(fileName);
				
				//find node number
                using (var sr = new StreamReader(fileName))
                {
                    var line = String.Empty;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.Contains("$ /boot/sys/Proc32 -l") &&
                            !int.TryParse(line.Replace("$ /boot/sys/Proc32 -l ", ""), out nodeNumber))
                            return nodeNumber;
                    }
                }
            }
            finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(fileName))
					File.Delete(fileName);
			}
			return nodeNumber;
		}

		/// <summary>
		/// Reads only the first line, in "nodeN" form, case-insensitive. An empty file gives -1,
		/// and any other text makes int.Parse throw.
		/// </summary>
		public int GetScriptedNodeNumber(string fileName)
		{
			var nodeNumber = -1;
			var tempFileName = String.Empty;
			try
			{
				tempFileName = Path.GetTempFileName();
				_fileUtility.BackupLRFile(fileName, tempFileName);

				//find node number
                using (var sr = new StreamReader(tempFileName))
                {
                    String line;
                    if ((line = sr.ReadLine()) != null)
                    {
                        nodeNumber = int.Parse(line.ToLower().Replace("node", ""));
                    }
                }

                return nodeNumber;
			}
			finally
			{
				//delete temp file
				if (!String.IsNullOrEmpty(tempFileName))
					File.Delete(tempFileName);
			}
		}
	}
}
