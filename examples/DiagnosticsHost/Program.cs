/*
 * Drives ExternalInterface from the console. Utilities that print scans and memory notes are
 * installed first. Then each argument gets a begin, an end-wait and an end call, followed by one
 * printed performance line, so a caller reading standard output sees any output for that action
 * before its own diagnostics line.
 */
using System;
using System.IO;
using Alnotor.Diagnostics;

namespace DiagnosticsHost
{
    /// <summary>
    /// Does the terminal application's part: hands in its utilities, then runs each action named on
    /// the command line through ExternalInterface.
    /// </summary>
    class Program
    {
        class ConsoleCoreUtils : ICoreUtils
        {
            public void PerformScan(string barcode)
            {
                Console.WriteLine("Scan: " + barcode);
            }

            public void PrintMemory(string addInfo)
            {
                Console.WriteLine("Memory: " + addInfo);
            }

            /// <summary>
            /// Both folders are the process's current directory, so the host works against whatever
            /// folder it was started in.
            /// </summary>
            public string GetDataBaseFolder()
            {
                return Directory.GetCurrentDirectory();
            }

            public string GetMainFolder()
            {
                return Directory.GetCurrentDirectory();
            }
        }

        static void Main(string[] args)
        {
            ExternalInterface.CoreUtils = new ConsoleCoreUtils();
            foreach (string name in args)
            {
                // The argument serves as both the id and the name, and the program's full type
                // name fills the third slot.
                ExternalInterface.OnActionBegin(name, name, typeof(Program).FullName);
                ExternalInterface.OnActionEndWait(name, name, typeof(Program).FullName);
                ExternalInterface.OnActionEnd(name);
                Console.WriteLine(ExternalInterface.GetActionPerformanceInfo(name));
            }
        }
    }
}
