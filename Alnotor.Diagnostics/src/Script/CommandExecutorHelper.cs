/*
 * Runs test scripts built from four commands: scan a barcode through the host, type a string as
 * key presses, press one virtual key, or sleep. Run splits the script on ';' and each part on ','.
 * It dispatches on the lower-cased first field, and commands run in order on the calling thread.
 * Key input goes through keybd_event and VkKeyScan imported from coredll.dll. A count of Run calls
 * triggers a memory report through the host every five scripts.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Alnotor.Diagnostics.Script
{
    class CommandExecutorHelper
    {
        /// <summary>
        /// Names are compared with the lower-cased first field, so "Scan" matches. The field is not
        /// trimmed, so "scan ,123" matches no command.
        /// </summary>
        private const string SCAN_ACTION_COMMAND = "scan";
        private const string ENTER_STRING_ACTION_COMMAND = "enterstring";
        private const string PRESS_KEY_ACTION_COMMAND = "presskey";
        private const string SLEEP_ACTION_COMMAND = "sleep";


        private static CommandExecutorHelper _instance;

        public static CommandExecutorHelper Instance
        {
            get
            {
                if (_instance == null) { _instance = new CommandExecutorHelper(); }
                return _instance;
            }
        }

        private CommandExecutorHelper()
        {
                
        }

        /// <summary>
        /// A script is "cmd,arg;cmd,arg". Memory is printed on calls 1, 6, 11 and so on.
        /// </summary>
        public void Run(string scriptCommand)
        {
            // Arguments cannot hold commas: "enterstring,a,b" types only "a", because only
            // parms[1] is read.
            string[] actionParts = scriptCommand.Split(';');
            foreach (string actionPart in actionParts)
            {
                RunCommand(actionPart);
            }
            _totalCallCounter++;
            // The counter goes up once per script, not once per command, and only after all its
            // commands have run.
            if (_totalCallCounter % 5 == 1)
            {
                ExternalInterface.CoreUtils.PrintMemory("Command count: " + _totalCallCounter.ToString());
            }
        }

        private void RunCommand(string commandStr)
        {
            string[] parms = commandStr.Split(',');
            // Unknown commands and empty parts are ignored.
            string command = parms[0].ToLower();

            switch (command)
            {
                case SCAN_ACTION_COMMAND: RunSimpleScan(parms); break;
                case ENTER_STRING_ACTION_COMMAND: RunEnterString(parms); break;
                case PRESS_KEY_ACTION_COMMAND: RunPressKey(parms); break;
                case SLEEP_ACTION_COMMAND: RunSleep(parms); break;
                default: return;
            }
        }

        private void RunSimpleScan(string[] p)
        {
            // Without host utilities the scan is skipped and no barcode is taken from the list.
            if (ExternalInterface.CoreUtils == null)
            {
                return;
            }
            string barcode = "";
            // A bare "scan" or "scan," takes the next barcode from BarcodesToScan.
            if (p.Length >= 2) { barcode = p[1]; }
            if (string.IsNullOrEmpty(barcode))
            { 
                barcode = BarcodesToScan.Instance.GetNextBarcode();
            }
            ExternalInterface.CoreUtils.PerformScan(barcode);
        }

        private void RunEnterString(string[] p)
        {
            // "enterstring" with no argument does nothing.
            if (p.Length <= 1) { return; }
            string s = p[1];
            if (string.IsNullOrEmpty(s)) { return; }

            foreach (char c in s)
            {
                SendChar(c);
            }

        }

        /// <summary>
        /// Sends key down then key up for the character's virtual key code, inside shift down and
        /// up when the character needs shift.
        /// </summary>
        private void SendChar(char c)
        {
            short key = VkKeyScan(c);
            // The bit tested here is the shift flag in the high byte. The low byte is the virtual
            // key code, which the cast to byte keeps.
            bool shift = (key & 0x100) != 0;
            // Shift is pressed before the key and released after it, so the character comes out in
            // its shifted form.
            if (shift) { keybd_event(VK_SHIFT, 0, 0, 0); }
            keybd_event((byte)key, 0, 0, 0);
            keybd_event((byte)key, 0, KEYEVENTF_KEYUP, 0);
            if (shift) { keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP, 0); }
        }

        [DllImport("coredll.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);
        [DllImport("coredll.dll", EntryPoint = "VkKeyScanW", CharSet = CharSet.Unicode)]
        public static extern short VkKeyScan(char ch);
        public const byte VK_SHIFT = 0x10;
        public const int KEYEVENTF_EXTENDEDKEY = 0x0001;
        public const int KEYEVENTF_KEYUP = 0x0002;
        public const int KEYEVENTF_UNICODE = 0x0004;
        public const int KEYEVENTF_SCANCODE = 0x0008;



        private void RunPressKey(string[] p)
        {
            // "presskey" with no argument does nothing.
            if (p.Length <= 1) { return; }
            string s = p[1];
            if (string.IsNullOrEmpty(s)) { return; }
            // Argument is a decimal virtual key code; non-numeric text throws here.
            int keyCode = int.Parse(s);

            // The cast keeps only the low byte, so a code of 300 sends 44.
            keybd_event((byte)keyCode, 0, 0, 0);
            keybd_event((byte)keyCode, 0, KEYEVENTF_KEYUP, 0);
        }

        private void RunSleep(string[] p)
        {
            // "sleep" with no argument, or with an empty one, returns at once.
            if (p.Length <= 1) { return; }
            string s = p[1];
            if (string.IsNullOrEmpty(s)) { return; }
            
            // Argument is in milliseconds and blocks the calling thread.
            Thread.Sleep(int.Parse(s));
        }

        /// <summary>
        /// Belongs to the singleton, so it counts every script run during the process.
        /// </summary>
        int _totalCallCounter = 0;
    }
}
