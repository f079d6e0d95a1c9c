/*
 * Imports from user32 for registering and removing global hot keys and for positioning a window,
 * with flag enums for the modifiers and position options. SetLastError lets callers read the Win32
 * error after a hot key call returns false.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Sunny.Lib.DllHelper
{
    public class User32
    {
        [Flags]
        public enum KeyModifiers
        {
            /// <summary>
            /// Modifier values are separate bits, so Control together with Alt is passed as 3.
            /// </summary>
            None = 0,
            Alt = 1,
            Control = 2,
            Shift = 4,
            Windows = 8
        }

        [Flags]
        public enum SwFlags
        {
            SWP_NOSIZE = 0x1,
            SWP_NOMOVE = 0x2
        }

        //注册热键
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, Keys vk);

        //注销热键
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        //窗体置顶
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(int hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, SwFlags uFlags);
    }
}
