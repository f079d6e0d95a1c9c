/*
 * Declares the native SunnyDll.dll export that returns a pointer to an ANSI security string for a
 * given type.
 */
using System;
using System.Runtime.InteropServices;

namespace Sunny.Lib.DllHelper
{
    public class SunnyDll
    {
        [DllImport("SunnyDll.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetSecurityString(SecurityStringType securityStringType);
    }
}
