/*
 * Reads and writes per-user settings as named values under a fixed key in HKEY_CURRENT_USER. Each
 * name-only method opens that key with CreateSubKey, which creates it if absent, hands it to the
 * overload taking a RegistryKey and disposes it afterwards. The RegistryKey getters return the
 * stored value when it has the expected kind and parses, and otherwise return the caller's
 * default. For most types a missing or wrong-kind value also gets the default written back.
 * Failures writing those defaults are logged through MError.Dismiss instead of thrown, while the
 * plain setters let exceptions propagate.
 */
using Microsoft.Win32;
using System;
using System.Globalization;

namespace AlbeNex.LR.Common
{
  internal class LRRegistry
  {
    #region Methods


    public static bool GetRegValueBool(string strName, bool bDefault)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        return GetRegValueBool(rk, strName, bDefault);
      }
    }

    public static void SetRegValueBool(string strName, bool val)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        rk.SetValue(strName, val.ToString());
      }
    }

    /// <summary>
    /// Only string values are accepted, and bool.TryParse ignores case and surrounding whitespace,
    /// so "true" and " True " both read as true. A present string that fails to parse returns the
    /// default without overwriting it. A missing or non-string value gets the default written as
    /// "True" or "False".
    /// </summary>
    public static bool GetRegValueBool(RegistryKey rk, string strName, bool bDefault)
    {
      object oValue = rk.GetValue(strName);
      if ((oValue != null) && (oValue is string))
      {
        bool bret;
        if (bool.TryParse((string)oValue, out bret))
        {
          return bret;
        }
      }
      else
      {
        // set the default
        SafeSetValue(rk, strName, bDefault.ToString());
      }

      return bDefault;
    }

    public static int GetRegValueInt(string strName, int nDefault)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        return GetRegValueInt(rk, strName, nDefault);
      }
    }

    public static void SetRegValueInt(string strName, int nVal)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        // Stored as a string value, not a DWORD.
        rk.SetValue(strName, nVal.ToString(CultureInfo.InvariantCulture));
      }
    }

    /// <summary>
    /// Accepts either a string or a DWORD, which GetValue returns boxed as Int32, so values written
    /// by SetRegValueAsDWORD read back here. Example: "250" returns 250, while "abc" returns the
    /// default and leaves "abc" in place.
    /// </summary>
    public static int GetRegValueInt(RegistryKey rk, string strName, int nDefault)
    {
      object oValue = rk.GetValue(strName);
      if ((oValue != null) && (oValue is string))
      {
        int nRet;
        if (int.TryParse((string)oValue, out nRet))
        {
          return nRet;
        }
      }
      else if (oValue != null && oValue is Int32)
      {
        return (Int32)oValue;
      }
      else
      {
        // set the default
        SafeSetValue(rk, strName, nDefault.ToString());
      }

      return nDefault;
    }

    public static TimeSpan GetRegValueTimeSpan(string strName, TimeSpan tsDefault)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        return GetRegValueTimeSpan(rk, strName, tsDefault);
      }
    }

    public static void SetRegValueTimeSpan(string strName, TimeSpan ts)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        // Stored as the tick count in 100-nanosecond units, so 10 seconds becomes "100000000".
        rk.SetValue(strName, ts.Ticks.ToString(CultureInfo.InvariantCulture));
      }
    }

    /// <summary>
    /// Any non-string value, including a DWORD, is treated as missing and overwritten by the
    /// default's tick string.
    /// </summary>
    public static TimeSpan GetRegValueTimeSpan(RegistryKey rk, string strName, TimeSpan tsDefault)
    {
      object oValue = rk.GetValue(strName);
      if ((oValue != null) && (oValue is string))
      {
        if (long.TryParse((string)oValue, out long lTicks))
        {
          return new TimeSpan(lTicks);
        }
      }
      else
      {
        // set the default
        SafeSetValue(rk, strName, tsDefault.Ticks.ToString());
      }

      return tsDefault;
    }

    public static string GetRegValueStr(string strName, string strDefault)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        return GetRegValueStr(rk, strName, strDefault);
      }
    }

    public static void SetRegValueStr(string strName, string strVal)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        rk.SetValue(strName, strVal);
      }
    }

    /// <summary>
    /// An empty string counts as missing. For a non-string value the as-cast yields null and
    /// reading Length throws. The catch leaves nStrLen at 0, so the value is replaced by the
    /// default.
    /// </summary>
    public static string GetRegValueStr(RegistryKey rk, string strName, string strDefault)
    {
      object oValue = rk.GetValue(strName);
      int nStrLen = 0;
      try
      {
        if (oValue != null)
        {
          nStrLen = (oValue as string).Length;
        }
      }
      catch (Exception)
      {
        // null reference exception,    do nothing
      }

      if ((oValue != null) && (oValue is string) && (nStrLen > 0))
      {
        return (string)oValue;
      }
      else
      {
        // set the default
        SafeSetValue(rk, strName, strDefault);
      }

      return strDefault;
    }

    public static double GetRegValueDouble(string strName, double rDefault)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        return GetRegValueDouble(rk, strName, rDefault);
      }
    }

    public static void SetRegValueDouble(string strName, double rVal)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        // The "R" format with invariant culture round-trips the exact double and always uses a
        // period, so 0.1 is written "0.1" on any locale.
        rk.SetValue(strName, rVal.ToString("R", CultureInfo.InvariantCulture));
      }
    }

    public static double GetRegValueDouble(RegistryKey rk, string strName, double rDefault)
    {
      object oValue = rk.GetValue(strName);
      if ((oValue != null) && (oValue is string))
      {
        double rRet;
        // NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding
        // whitespace but no thousands separators, so "1e-3" parses and "1,000" does not.
        if (double.TryParse((string)oValue, NumberStyles.Float, CultureInfo.InvariantCulture, out rRet))
        {
          return rRet;
        }
      }
      else
      {
        // set the default
        SafeSetValue(rk, strName, rDefault.ToString("R", CultureInfo.InvariantCulture));
      }

      return rDefault;
    }


    public static string[] GetRegValueMultiString(string strName, string[] arrDefault)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        return GetRegValueMultiString(rk, strName, arrDefault);
      }
    }

    public static void SetRegValueMultiString(string strName, string[] arrVals)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        rk.SetValue(strName, arrVals);
      }
    }

    /// <summary>
    /// Only a REG_MULTI_SZ value, which GetValue returns as string[], is accepted. Otherwise a null
    /// default becomes an empty array before being written and returned, so callers never receive
    /// null.
    /// </summary>
    public static string[] GetRegValueMultiString(RegistryKey rk, string strName, string[] arrDefault)
    {
      object oValue = rk.GetValue(strName);

      if ((oValue != null) && (oValue is string[]))
      {
        return (oValue as string[]);
      }
      else
      {
        try
        {
          if (arrDefault == null)
          {
            arrDefault = new string[0];
          }

          rk.SetValue(strName, arrDefault, RegistryValueKind.MultiString);
        }
        catch (Exception ex)
        {
          MError.Dismiss(ex);
        }
      }

      return arrDefault;
    }

    public static T GetRegValueEnum<T>(string strName, T eDefault) where T : struct
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        return GetRegValueEnum(rk, strName, eDefault);
      }
    }

    public static void SetRegValueEnum<T>(string strName, T eVal) where T : struct
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        rk.SetValue(strName, eVal.ToString());
      }
    }

    /// <summary>
    /// The value is stored as the member name. Enum.Parse here is case-sensitive and also accepts
    /// numeric strings and comma-separated flag names. An empty, missing, non-string or unparseable
    /// value returns the default, and unlike the other getters nothing is written back.
    /// </summary>
    public static T GetRegValueEnum<T>(RegistryKey rk, string strName, T eDefault) where T : struct
    {
      object oValue = rk.GetValue(strName);
      int nStrLen = 0;
      try
      {
        if (oValue != null)
        {
          nStrLen = (oValue as string).Length;
        }
      }
      catch (Exception)
      {
        // null reference exception, do nothing
      }

      if ((oValue != null) && (oValue is string) && nStrLen > 0)
      {
        try
        {
          return (T)Enum.Parse(typeof(T), oValue as string);
        }
        catch (Exception)
        {
          // exception parsing enum, use the default
          return eDefault;
        }
      }
      else
      {
        // setting value is either null or not a string, so just use the default
        return eDefault;
      }
    }

    /// <summary>
    /// An int passed to SetValue without a kind is stored as REG_DWORD. Write failures are logged
    /// and swallowed, unlike the other setters.
    /// </summary>
    public static void SetRegValueAsDWORD(string strName, int val)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        try
        {
          rk.SetValue(strName, val);
        }
        catch (Exception ex)
        {
          MError.Dismiss(ex);
        }
      }
    }


    public static void DeleteRegValue(string name)
    {
      using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(LRRegistryKey))
      {
        rk.DeleteValue(name, false); // Don't throw exceptions - just ignore the value if it isn't found.
      }
    }

    #endregion

    private static void SafeSetValue(RegistryKey rk, string nm, string val)
    {
      // Don't want to crash the process due to registry write access problems
      try
      {
        rk.SetValue(nm, val);
      }
      catch (Exception ex)
      {
        MError.Dismiss(ex);
      }
    }
    #region Fields
    /// <summary>
    /// This is the main Registry key for the current product
    /// </summary>
    public static readonly string LRRegistryKey = @"Software\AlbeNex\LR";
    #endregion
  }
}
