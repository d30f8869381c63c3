/*
 * P/Invoke declarations for user32 window messaging, with overloads that pass zero for wParam and
 * lParam. SendMessage waits for the window to handle the message and returns its result, while
 * PostMessage queues it and returns nonzero on success. RegisterWindowMessage maps a name to a
 * system-wide message id.
 */
using System;
using System.Runtime.InteropServices;


namespace AlbeNex.LR.Common
{
  internal class Win32
  {

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern Int32 SendMessage(IntPtr hwnd, UInt32 msg, Int32 wParam, Int32 lParam);
    public static Int32 SendMessage(IntPtr hwnd, UInt32 msg)
    {
      return SendMessage(hwnd, msg, 0, 0);
    }

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern Int32 PostMessage(IntPtr hwnd, UInt32 msg, Int32 wParam, Int32 lParam);
    public static Int32 PostMessage(IntPtr hwnd, UInt32 msg)
    {
      return PostMessage(hwnd, msg, 0, 0);
    }

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern UInt32 RegisterWindowMessage(string messageName);

  }
}
