using System;
using System.Resources;
using System.IO;
using AlbeNex.LR.Common;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace AlbeNex.LR.Core
{
	/// <summary>
	/// Routines for accomodating change of current user level.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Passwords for switching between user levels are stored in the registry.  User-specified passwords
	/// are stored as hash values.  Any password is accepted for the normal user level by
	/// CheckChangeUserLevel().
	/// </para>
	/// </remarks>
	internal class ChangeUserLevel
	{
		private const uint REG_BINARY = 3;

		// Enumerated type for access permissions.
		[Flags]
		private enum RegSAMFlags
		{
			KEY_QUERY_VALUE = 0x00000001,
			KEY_SET_VALUE = 0x00000002,
			KEY_CREATE_SUB_KEY = 0x00000004,
			KEY_ENUMERATE_SUB_KEYS = 0x00000008,
			KEY_NOTIFY = 0x00000010,
			KEY_CREATE_LINK = 0x00000020,
			KEY_WOW64_32KEY = 0x00000200,
			KEY_WOW64_64KEY = 0x00000100,
			KEY_WOW64_RES = 0x00000300,
		}

		#region DLL imports

		// Using DllImport on the advapi32.dll to access the Reg functions.


		// Access registry key for particular purpose (read, write).
		[DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Auto)]
		private static extern int RegOpenKeyEx(
			UIntPtr hKey,
			string subKey,
			int ulOptions,
			RegSAMFlags samDesired,
			out UIntPtr hkResult);


		// Create registry key if it doesn't exist.
		[DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Auto)]
		private static extern int RegCreateKeyEx(
			UIntPtr hKey,
			string subKey,
			uint reserved,
			string lpClass,
			int dwOptions,
			RegSAMFlags samDesired,
			IntPtr lpSecurityAttribs,
			out UIntPtr hkResult,
			out UIntPtr lpdwDisposition);


		// Read registry key value.
		//
		// Need SetLastError set to true, so that GetLastError returns the actual error.
		[DllImport("advapi32.dll", SetLastError=true)]
		private static extern uint RegQueryValueEx(
			UIntPtr hKey,
			[MarshalAs(UnmanagedType.LPStr)] string lpValueName,
			uint lpReserved,
			out uint lpType,
			byte[] lpData,
			ref uint lpcbData);


		// Write registry key value.
		//
		// Need SetLastError set to true, so that GetLastError returns the actual error.
		[DllImport("advapi32.dll", SetLastError=true)]
		private static extern uint RegSetValueEx(
			UIntPtr hKey,
			[MarshalAs(UnmanagedType.LPStr)] string lpValueName,
			uint Reserved,
			uint dwType,
			byte[] pvData,
			int cbData);


		// Close registry key.
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int RegCloseKey(UIntPtr hKey);
		
		#endregion DLL imports

		/// <summary>
		/// Verify password before attempting to change user level.
		/// </summary>
		/// <param name="lvlDesired">Desired user level.</param>
		/// <param name="strPassword">User password.</param>
		/// <returns>True for successful access, False otherwise (e.g. incorrect password given).</returns>
		/// <remarks>
		/// <para>
		/// Assumes that the desired user level is correct.  You can use Enum.GetValues() to get a
		/// list of valid user levels.
		/// </para>
		/// </remarks>
		public static bool CheckChangeUserLevel(UserLevel lvlDesired, string strPassword)
		{
			byte[] hshCurrentPwd = LoadPassword(lvlDesired);
			byte[] hshGivenPwd = ComputeHash(strPassword.ToUpper());

			if (lvlDesired == UserLevel.Normal)
			{
				return true;
			}

			return HashesEqual(hshCurrentPwd, hshGivenPwd);
		}


		/// <summary>
		/// Set password for a specified UserLevel.
		/// </summary>
		/// <param name="lvl">User level for change.</param>
		/// <param name="strPasswordOld">Old user password.</param>
		/// <param name="strPasswordNew">New user password.</param>
		/// <remarks>
		/// <para>
		/// Assumes that the new and old user levels are correct.  You can use Enum.GetValues() to get a
		/// list of valid user levels.  If strPasswordOld does not match the existing password for lvl, the
		/// password is not changed, and the function returns false.
		/// </para>
		/// <para>Passwords are stored as hash values in the Windows registry.  Administrator rights are
		/// required to write them.</para>
		/// </remarks>
		/// <returns>True for success, False for failure (e.g. incorrect password).</returns>
		public static bool SetUserLevelPassword(UserLevel lvl, string strPasswordOld, string strPasswordNew)
		{
			if (!CheckChangeUserLevel(lvl, strPasswordOld))
			{
				// Incorrect password given.
				return false;
			}

			byte[] hshNewPwd = ComputeHash(strPasswordNew.ToUpper());
			bool bRet;

			bRet = StorePassword(lvl, hshNewPwd);

			return bRet;
		}
		

		#region Private Functions

		private static bool HashesEqual(byte[] b1, byte[] b2)
		{
			if (b1 == null && b2 == null)
			{
				return true;
			}

			if (b1 == null || b2 == null)
			{
				return false;
			}

			if (b1.Length != b2.Length)
			{
				return false;
			}

			for (int i = 0; i < b1.Length; i++)
			{
				if (b1[i] != b2[i])
				{
					return false;
				}
			}

			return true;
		}


		// Computes hash of password string.
		private static byte[] ComputeHash(string strPwd)
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
				
			MemoryStream ms = new MemoryStream();
			StreamWriter sw = new StreamWriter(ms);
			sw.Write(strPwd);
			sw.Flush();
			int nTotalLength = (int)ms.Length;
			ms.Seek(0, SeekOrigin.Begin);
			byte[] bPwd = new byte[nTotalLength];
			ms.Read(bPwd, 0, nTotalLength);

			return md5.ComputeHash(bPwd);
		}


        /// <summary>
        /// Check whether a non-default password is set.
        /// </summary>
        /// <param name="lvl">User level for checking.</param>
        /// <returns>True if a non-default password is set, False otherwise.</returns>
        /// <remarks>
        /// <para>
        /// Passwords may be stored in the registry under certain conditions.
        /// This function will return False to indicate that the default password is being used, so
        /// the user won't be prompted for a password.  It will return True when a password
        /// has been stored in the registry, in which case the user will be prompted.
        /// </para>
        /// </remarks>
        public static bool NonDefaultPasswordExists(UserLevel lvl)
        {
            bool isDefaultPwd;

            LoadPassword(lvl, out isDefaultPwd);

            return !isDefaultPwd;
        }

		// Read password hash from registry.
		private static byte[] LoadPassword(UserLevel lvl)
		{
			bool isFactoryPwd;
			return LoadPassword(lvl, out isFactoryPwd);
		}


		// Read password hash from registry, reporting whether the factory default is in use.
		private static byte[] LoadPassword(UserLevel lvl, out bool isFactoryPwd)
		{
			isFactoryPwd = true;

			// Start with either factory-defined default passwords (which are valid until changed by
			// an admin) or null, and override with non-default passwords written to the registry.
			byte[] hshPwd = null;
			switch (lvl)
			{
				case UserLevel.Advanced:
					hshPwd = s_hshAdvancedPwd;
					break;
				case UserLevel.Service:
					hshPwd = s_hshServicePwd;
					break;
				default:
					hshPwd = null;
					break;
			}

			if (lvl == UserLevel.Normal)
			{
				return hshPwd;
			}

			string strKeyValueName = UserLevelToRegistryValueName(lvl);

			UIntPtr hkResult;
			int nRet = RegOpenKeyEx(HKEY_LOCAL_MACHINE, "Software\\AlbeNex\\LR", 0,
				RegSAMFlags.KEY_QUERY_VALUE | RegSAMFlags.KEY_WOW64_64KEY, out hkResult);
			if (nRet == 0)
			{
				uint nSize = 127;
				uint nType;
				byte[] bPwd = new byte[128];
				nRet = (int)RegQueryValueEx(hkResult, strKeyValueName, 0, out nType, bPwd, ref nSize);
				if ((nRet == 0) && nType == REG_BINARY)
				{
					hshPwd = new byte[nSize];
					Array.Copy(bPwd, hshPwd, nSize);
					isFactoryPwd = false;
				}

				RegCloseKey(hkResult);
			}

			return hshPwd;
		}


		// Store password hash to registry.  Doesn't hash the password, so hash the password
		// before calling this function.
		private static bool StorePassword(UserLevel lvl, byte[] pwd)
		{
			if (lvl == UserLevel.Normal)
			{
				// No storage is required at this user level.
				return true;
			}

			if (!IsRunningAsOSAdmin())
			{
				// Administrator rights are required to write these values.
				s_Log.Info("Cannot change password unless application is started with 'Run as administrator...' rights.");
				return false;
			}

			bool bResult = false;

			string strKeyValueName = UserLevelToRegistryValueName(lvl);

			UIntPtr hkResult;
			UIntPtr Disp;

			int nRet = RegCreateKeyEx(HKEY_LOCAL_MACHINE, "Software\\AlbeNex\\LR", 0, null, 0,
				RegSAMFlags.KEY_SET_VALUE | RegSAMFlags.KEY_WOW64_64KEY, IntPtr.Zero, out hkResult, out Disp);
			if (nRet == 0)
			{
				if ((pwd != null) && (pwd.Length > 0))
				{
					if (RegSetValueEx(hkResult, strKeyValueName, 0, REG_BINARY, pwd, pwd.Length) == 0)
					{
						bResult = true;
					}
				}
				RegCloseKey(hkResult);
			}

			return bResult;
		}


        // Converts user level to name of corresponding password in registry.
		private static string UserLevelToRegistryValueName(UserLevel lvl)
		{
			return (lvl.ToString() + s_strPasswordRegistrySuffix);
		}


		// Checks whether the application runs with administrator rights.
		private static bool IsRunningAsOSAdmin()
		{
			try
			{				
				WindowsIdentity identity = WindowsIdentity.GetCurrent();
				WindowsPrincipal principal = new WindowsPrincipal(identity);
			
				bool bIsAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);			

				return bIsAdmin;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion Private Functions


		#region Private Static Variables

		private static ILog s_Log = LogManager.GetLogger();

		// These values are hashes of passwords.
		private static byte[] s_hshAdvancedPwd = {0x32,0x99,0x85,0x8c,0x47,0x16,0x7e,0x31,0x09,0x45,0xa7,0xac,0x8f,0x6a,0xa5,0x94};
		private static byte[] s_hshServicePwd = {0xf5,0xb1,0x70,0x65,0xf9,0x66,0xec,0x40,0x46,0xc1,0x91,0xe3,0xf6,0x64,0x9b,0x92};

		private static string s_strPasswordRegistrySuffix = "_Pwd";

		// Represents HKEY_LOCAL_MACHINE (0x80000002).
		private static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002);

		#endregion Private Static Variables

	}
}
