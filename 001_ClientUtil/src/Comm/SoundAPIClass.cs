/*
 * Declares Win32 imports: kernel32 GetShortPathName for short path forms, and winmm mciSendString
 * for sending MCI command strings.
 */
using System.Runtime.InteropServices;

namespace ClientUtil.Comm
{
    public class SoundAPIClass
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName(string lpszLongPath, string shortFile, int cchBuffer);
        [DllImport("winmm.dll", CharSet = CharSet.Auto)]
        public static extern int mciSendString(string lpstrCommand, string lpstrReturnString, int uReturnLength, int hwndCallback);
    }
}
