/*
 * Registers or removes the .stx extension under HKEY_LOCAL_MACHINE\Software\Classes, together with
 * a ProgId, its description and an open command that starts the running assembly with the file as
 * its argument. SetAssociation writes each default value only if it differs and notifies the shell
 * only when something changed. UnsetAssociation deletes both key trees and always notifies. Both
 * methods swallow every exception, so a failure such as lacking write access to the machine hive
 * is silent to the caller.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ElnoBex.Config
{
    public class FileAssociation
    {
        /// <summary>
        /// SHChangeNotify event and flag: file associations changed, and wait until they are
        /// handled.
        /// </summary>
        private const int SHCNE_ASSOCCHANGED = 0x8000000;
        private const int SHCNF_FLUSH = 0x1000;
        private static string Extension = ".stx";
        private static string ProgId = "SMTIX-2.0";
        private static string FileTypeDescription = "ALRENEX SMTIX-2.0 FILE";

        [DllImport("Shell32.dll")]
        private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        public static void UnsetAssociation()
        {
            try
            {
                // Passing false means a missing key raises no exception.
                Registry.LocalMachine.DeleteSubKeyTree("Software\\Classes\\" + Extension, false);
                Registry.LocalMachine.DeleteSubKeyTree("Software\\Classes\\" + ProgId, false);
                SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception)
            {
            }
        }

        public static void SetAssociation()
        {
            bool doChanges = false;
            try
            {
                // The non-short-circuit | makes all three keys get written even after an earlier
                // call returns true. The command is the quoted assembly path followed by a quoted
                // %1, which the shell replaces with the opened file's path.
                doChanges = SetKeyDefaultValue("Software\\Classes\\" + Extension, ProgId) | SetKeyDefaultValue("Software\\Classes\\" + ProgId, FileTypeDescription) | SetKeyDefaultValue("Software\\Classes\\" + ProgId + "\\shell\\open\\command", "\"" + Assembly.GetExecutingAssembly().Location + "\" \"%1\"");
                if (doChanges)
                {
                    SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);
                }
            }
            catch (Exception)
            {
            }
        }

        private static bool SetKeyDefaultValue(string keyPath, string value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
            {
                // A missing or non-string default value reads as null, which differs from value,
                // so it is written.
                if (key.GetValue(null) as string != value)
                {
                    key.SetValue(null, value);
                    return true;
                }

                return false;
            }
        }
    }
}
