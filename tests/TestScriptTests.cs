/*
 * Runs DiagnosticsHost under mono as a separate process in a fresh temp folder that holds copies
 * of the host, its library, a native library and a generated TestScript.xml, then checks its
 * standard output line by line. Each handler binds an action id or name to a script of
 * ';'-separated commands, each with an optional ','-separated argument, plus a StopCounter. The
 * host's folders are its working directory, so TestScript.xml and the barcode files written here
 * are the ones it finds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Alnotor.Tests
{
    /// <summary>
    /// Runs the example host in a folder of its own, where its TestScript.xml is loaded once.
    /// </summary>
    public class TestScriptTests
    {
        static string NewHostFolder(params string[] handlers)
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            foreach (string file in new[] { "DiagnosticsHost.exe", "Alnotor.Diagnostics.dll", "libcoredll.so" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
            }
            // Handlers are pasted in unescaped, so scripts and names must not contain '<' or '&'.
            File.WriteAllText(Path.Combine(folder, "TestScript.xml"), "<TestScript><Handlers>" + string.Concat(handlers) + "</Handlers></TestScript>");
            return folder;
        }

        static string Handler(string actionIdOrName, string smartScript, int stopCounter = 0)
        {
            return "<OnActionHandler><ActionIdOrName>" + actionIdOrName + "</ActionIdOrName><SmartScript>" + smartScript
                + "</SmartScript><StopCounter>" + stopCounter + "</StopCounter></OnActionHandler>";
        }

        static string[] RunHost(string folder, params string[] actions)
        {
            // Action names are joined with spaces, so a name containing a space would reach the
            // host as two arguments.
            ProcessStartInfo start = new ProcessStartInfo("mono", "DiagnosticsHost.exe " + string.Join(" ", actions))
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process host = Process.Start(start))
            {
                // Reading standard output to the end before WaitForExit keeps the child from
                // blocking on a full pipe.
                string output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                // RemoveEmptyEntries drops the empty piece after the final newline.
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        [Fact]
        public void BoundActionRunsItsScriptInOrderAndOtherActionsRunNone()
        {
            string folder = NewHostFolder(Handler("Pick", "scan,4600000000017;sleep,1000;enterstring,Ab;presskey,13"));

            string[] lines = RunHost(folder, "Pick", "Other");

            // "sleep" prints nothing. "enterstring,Ab" prints a flags=0 line and a flags=2 line
            // for each character, with the capital one wrapped in an extra vk=16 pair.
            // "presskey,13" prints one such pair. One memory line closes the run.
            Assert.Equal(new[] {
                "Scan: 4600000000017",
                "Key: vk=16 flags=0", "Key: vk=65 flags=0", "Key: vk=65 flags=2", "Key: vk=16 flags=2",
                "Key: vk=66 flags=0", "Key: vk=66 flags=2", "Key: vk=13 flags=0", "Key: vk=13 flags=2",
                "Memory: Command count: 1" }, lines.Take(10));
            Assert.StartsWith("DIAGNOSTICS ACTION: 'Pick'", lines[10]);
            // The last '='-separated field must be at least 900, so the 1000 ms sleep counts in
            // the action's time with some slack.
            Assert.True(long.Parse(lines[10].Split('=').Last()) >= 900, lines[10]);
            Assert.StartsWith("DIAGNOSTICS ACTION: 'Other'", lines[11]);
            // "Other" has no handler, so it adds only its diagnostics line.
            Assert.Equal(12, lines.Length);
        }

        [Fact]
        public void ScanWithoutBarcodeTakesTheProductIndexElseTheBarcodeList()
        {
            string folder = NewHostFolder(Handler("Scan", "scan;scan,;scan"));
            File.WriteAllText(Path.Combine(folder, "BarcodeList.txt"), "111\n222\n");
            // Without a productsIndex.txt, barcodes come from BarcodeList.txt in order and wrap
            // after the last one; "scan," with an empty argument counts as no barcode.
            Assert.Equal(new[] { "Scan: 111", "Scan: 222", "Scan: 111" }, RunHost(folder, "Scan").Take(3));

            File.WriteAllText(Path.Combine(folder, "productsIndex.txt"), "p1|501\tMilk\n\nno tab\np2|50x\tBad\np3|502\tBread\n");
            // Once productsIndex.txt exists it takes priority. Blank lines, lines without a tab
            // and lines whose code after '|' is not numeric are skipped, so the valid codes cycle
            // 501, 502, 501.
            Assert.Equal(new[] { "Scan: 501", "Scan: 502", "Scan: 501" }, RunHost(folder, "Scan").Take(3));

            // Two hundred thousand tabless lines ahead of the only valid entry must still yield
            // that entry on the first scan.
            File.WriteAllText(Path.Combine(folder, "productsIndex.txt"), string.Concat(Enumerable.Repeat("no tab\n", 200000)) + "p4|503\tTea\n");
            Assert.Equal("Scan: 503", RunHost(folder, "Scan").FirstOrDefault());
        }

        [Fact]
        public void UnknownCommandsAreSkippedAndStopCounterLimitsRuns()
        {
            string folder = NewHostFolder(Handler("Count", "beep,1;;scan,7", 6));

            // Seven runs against a StopCounter of 6 must give six scans, so the unknown "beep"
            // command and the empty one are skipped without stopping the script, and memory lines
            // appear only with counts 1 and 6.
            string[] lines = RunHost(folder, Enumerable.Repeat("Count", 7).ToArray());

            Assert.Equal(6, lines.Count(l => l == "Scan: 7"));
            Assert.Equal(new[] { "Memory: Command count: 1", "Memory: Command count: 6" }, lines.Where(l => l.StartsWith("Memory:")));
        }
    }
}
