using System;
using System.Runtime.InteropServices;

namespace ElnoBex.Printing
{
    /// <summary>
    /// Types into the focused control through user32 SendInput, for the on-screen keyboards.
    /// </summary>
    public static class SIClass
    {
        /// <summary>
        /// Windows virtual-key codes.
        /// </summary>
        public enum VirtualKeys : ushort
        {
            Back = 0x08,
            Return = 0x0D,
            Space = 0x20
        }

        private const uint INPUT_KEYBOARD = 1;
        private const uint KEYEVENTF_KEYUP = 0x0002;
        private const uint KEYEVENTF_UNICODE = 0x0004;

        /// <summary>
        /// KEYBDINPUT, padded to the size of MOUSEINPUT, the largest member of the INPUT union.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct KEYBDINPUT
        {
            public ushort VirtualKey;
            public ushort ScanCode;
            public uint Flags;
            public uint Time;
            public IntPtr ExtraInfo;
            public uint Padding1;
            public uint Padding2;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct INPUT
        {
            public uint Type;
            public KEYBDINPUT Key;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint SendInput(uint count, INPUT[] inputs, int size);

        public static void SendKey(VirtualKeys key)
        {
            Send((ushort)key, 0, 0);
        }

        /// <summary>
        /// The character is sent as Unicode, whatever the keyboard layout.
        /// </summary>
        public static void SendChar(char c)
        {
            Send(0, c, KEYEVENTF_UNICODE);
        }

        private static void Send(ushort key, ushort scan, uint flags)
        {
            INPUT[] inputs =
            {
                new INPUT { Type = INPUT_KEYBOARD, Key = new KEYBDINPUT { VirtualKey = key, ScanCode = scan, Flags = flags } },
                new INPUT { Type = INPUT_KEYBOARD, Key = new KEYBDINPUT { VirtualKey = key, ScanCode = scan, Flags = flags | KEYEVENTF_KEYUP } }
            };
            SendInput((uint)inputs.Length, inputs, Marshal.SizeOf(typeof(INPUT)));
        }
    }
}
