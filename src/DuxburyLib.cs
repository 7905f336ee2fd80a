using System;
using System.Runtime.InteropServices;

namespace MelleZo
{
    /// <summary>
    /// The Duxbury braille translator's DLL. BRLTRN_CreateW opens a handle on a table, scan and
    /// character table; BRLTRN_TranslateString translates a 0-ended wide string; both return 0 on
    /// success.
    /// </summary>
    static class DuxburyLib
    {
        private const string dll = "brltrn.dll";

        [DllImport(dll, CharSet = CharSet.Unicode)]
        public static extern int BRLTRN_CreateW(string table, string scan, ref IntPtr handle, string options, string chitab);

        [DllImport(dll)]
        public static extern int BRLTRN_Destroy(IntPtr handle);

        [DllImport(dll)]
        public static extern int BRLTRN_TranslateString(IntPtr handle, UInt16[] input, [Out] UInt16[] output, UInt16 outputSize, int flags, ref UInt16 outputLength);
    }
}
