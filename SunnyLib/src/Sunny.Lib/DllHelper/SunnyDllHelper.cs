/*
 * Wraps the native GetSecurityString call and copies the ANSI text behind the returned pointer
 * into a managed string. A zero pointer yields null.
 */
using System;
using System.Runtime.InteropServices;

namespace Sunny.Lib.DllHelper
{
    public class SunnyDllHelper
    {
        public static string GetSecurityString(SecurityStringType securityStringType)
        {
            string ret = string.Empty;
            IntPtr intPtr = SunnyDll.GetSecurityString(securityStringType);
            ret = Marshal.PtrToStringAnsi(intPtr);
            return ret;
        }
    }
}
