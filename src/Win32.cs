/*
 * Declares the kernel32 SetLocalTime call and the SystemTime struct it takes by reference.
 * Sequential layout keeps the eight ushort fields in SYSTEMTIME order, and the call returns true
 * on success.
 */
using System.Runtime.InteropServices;

namespace NurEmrMaintain
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemTime
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }

    public class Win32
    {
        [DllImport("kernel32.dll")]
        public static extern bool SetLocalTime(ref SystemTime sysTime);
    }
}
