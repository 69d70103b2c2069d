/*
 * Fetches a native function table once from SCEMRegister.dll in the constructor and calls two of
 * its entries through delegates built from raw pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace ElnoBex
{
    public class Reg
    {
        private IntPtr _function_table;

        /// <summary>
        /// SCEMRegister.dll 함수 가져옴
        /// </summary>
        [DllImport("SCEMRegister.dll", EntryPoint = "x10019650")]
        private static extern IntPtr GetFunctionTable();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        private delegate string ErrorFunction();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int RegisterFunction(string pn, string pv, string ld, string lk);

        public Reg()
        {
            _function_table = GetFunctionTable();
        }

        public int RNW(string lk)
        {
            // The slot index is a 32-bit int read through the pointer stored at table offset 4,
            // then scaled by 4 bytes per slot to locate the function pointer (ER uses offset 8).
            // The product name, version and storage path come from Config.
            return ((RegisterFunction)Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr(_function_table, Marshal.ReadInt32(Marshal.ReadIntPtr(_function_table, 4)) * 4), typeof(RegisterFunction)))(Config.Conf.GetFileVersionInfo().ProductName, Config.Conf.GetFileVersionInfo().ProductVersion, Config.Conf.GetStoragePath(), lk);
        }

        public string ER()
        {
            return ((ErrorFunction)Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr(_function_table, Marshal.ReadInt32(Marshal.ReadIntPtr(_function_table, 8)) * 4), typeof(ErrorFunction)))();
        }
    }
}
