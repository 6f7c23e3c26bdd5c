/*
 * Exercises ExternalInterface's two ways of recording actions. The three-argument OnActionBegin
 * with a one-argument OnActionEnd appends one CSV row per completed call to ActionDiagnostics.csv
 * next to the test binaries. The boolean OnActionBegin with a two-argument OnActionEnd accumulates
 * per-action statistics instead. These are written to a *.msprflr file in CoreUtils' main folder,
 * either after a delay or at once through WriteToLog, or returned as text by EndDiagnostics. Since
 * the tests share one CSV and one set of statistics, each test measures relative to its own calls
 * or starts a fresh folder and log through NewMainFolder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Alnotor.Diagnostics;
using Xunit;

// ExternalInterface keeps its statistics in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alnotor.Tests
{
    public class DiagnosticsTests
    {
        class FolderCoreUtils : ICoreUtils
        {
            /// <summary>
            /// Each instance creates its own uniquely named temp directory when constructed, so
            /// profiler files from different tests never share a folder.
            /// </summary>
            public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            public void PerformScan(string barcode) { }
            public void PrintMemory(string addInfo) { }
            public string GetDataBaseFolder() { return Folder; }
            public string GetMainFolder() { return Folder; }
        }

        static readonly string CsvFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ActionDiagnostics.csv");

        /// <summary>
        /// Starts a new profiler file in a new main folder and returns that folder.
        /// </summary>
        static string NewMainFolder()
        {
            // The null check means SetNewLog never runs without CoreUtils; the utilities whose
            // folder is returned are installed only after SetNewLog.
            if (ExternalInterface.CoreUtils == null) { ExternalInterface.CoreUtils = new FolderCoreUtils(); }
            ExternalInterface.SetNewLog();
            FolderCoreUtils utils = new FolderCoreUtils();
            ExternalInterface.CoreUtils = utils;
            return utils.Folder;
        }

        static string[] Fields(string csvLines, string id)
        {
            // Matching the id plus ';' keeps ids that are prefixes of others apart; Single throws
            // if the id is missing or appears twice.
            return csvLines.Split('\n').Single(l => l.StartsWith(id + ";")).Split(';');
        }

        [Fact]
        public void PerCallLogAppendsOneRowPerCallUnderOneHeader()
        {
            // Starting from no file, the test expects exactly one header line followed by one row
            // per call, three lines in all.
            File.Delete(CsvFile);
            ExternalInterface.OnActionBegin("scan", "Сканирование", "Host.Scan");
            ExternalInterface.OnActionEnd("scan");
            ExternalInterface.OnActionBegin("save", "Сохранение", "Host.Save");
            ExternalInterface.OnActionEnd("save");

            string[] lines = File.ReadAllLines(CsvFile);
            Assert.Equal(ActionPerformanceInfo.GetCsvHeader(), lines[0]);
            string[] row = lines[1].Split(';');
            // Columns 2 to 4 hold the id, the name and the third argument, and column 6 holds the
            // call count.
            Assert.Equal(new[] { "scan", "Сканирование", "Host.Scan" }, row.Skip(2).Take(3));
            Assert.Equal("1", row[6]);
            Assert.Equal("save", lines[2].Split(';')[2]);
            Assert.Equal(3, lines.Length);
            Assert.Equal(1, ExternalInterface.GetActionPerformanceInfo("save").CallCount);
        }

        [Fact]
        public void EndWithoutBeginRecordsNothing()
        {
            ExternalInterface.OnActionBegin("once", "Once", "Host.Once");
            ExternalInterface.OnActionEnd("once");
            // Counting rows after a completed pair makes the later check independent of rows other
            // tests appended.
            int rows = File.ReadAllLines(CsvFile).Length;

            // A second end for an already ended action and an end for an id never begun must add
            // neither a row nor statistics.
            ExternalInterface.OnActionEnd("once");
            ExternalInterface.OnActionEnd("never begun");

            Assert.Equal(rows, File.ReadAllLines(CsvFile).Length);
            Assert.Equal(1, ExternalInterface.GetActionPerformanceInfo("once").CallCount);
            Assert.Null(ExternalInterface.GetActionPerformanceInfo("never begun"));
        }

        [Fact]
        public void NestedProfileIsWrittenAboutTwoSecondsAfterTheLastEnd()
        {
            string folder = NewMainFolder();
            ExternalInterface.OnActionBegin("document", false);
            ExternalInterface.OnActionBegin("line", false);
            // The sleeps give both actions measurable time; ending "line" with the document's info
            // charges its time to the document's inner time.
            Thread.Sleep(30);
            ExternalInterface.OnActionEnd("line", ExternalInterface.GetActionPerformanceInfo("document"));
            Thread.Sleep(20);
            ExternalInterface.OnActionEnd("document", null);

            string text = "";
            // Polls up to 100 times at 100 ms, about ten seconds, until the delayed file holds a
            // "document;" row, reading it while holding the object ExternalInterface hands out for
            // file locking.
            for (int i = 0; i < 100 && !text.Contains("document;"); i++)
            {
                Thread.Sleep(100);
                string file = Directory.GetFiles(folder, "*.msprflr").FirstOrDefault();
                if (file != null) { lock (ExternalInterface.GetObjectForLockFile()) { text = File.ReadAllText(file); } }
            }

            string[] document = Fields(text, "document");
            long lineTotal = ExternalInterface.GetActionPerformanceInfo("line").TotalTime;
            Assert.Equal("1", document[1]);
            // Column 3 is column 2 minus the nested time; for example a document total of 52 with
            // a line total of 31 must show 21.
            Assert.Equal(long.Parse(document[2]) - lineTotal, long.Parse(document[3]));
            Assert.True(lineTotal > 0);
            Assert.Equal("1", Fields(text, "line")[1]);
        }

        [Fact]
        public void WriteToLogWritesAtOnceAndSetNewLogStartsAnEmptyFile()
        {
            string folder = NewMainFolder();
            ExternalInterface.OnActionBegin("first", false);
            ExternalInterface.OnActionEnd("first", null);
            // WriteToLog writes without the delay, so the file exists and can be read immediately.
            ExternalInterface.WriteToLog();
            string firstFile = Directory.GetFiles(folder).Single();
            Assert.Contains("first;1;", File.ReadAllText(firstFile));

            ExternalInterface.SetNewLog();
            Thread.Sleep(20);
            ExternalInterface.OnActionBegin("second", false);
            ExternalInterface.OnActionEnd("second", null);
            ExternalInterface.WriteToLog();

            string secondFile = Directory.GetFiles(folder).Single(f => f != firstFile);
            // The second file must begin with the "second" row and hold no "first" row, so
            // SetNewLog also reset the collected statistics.
            Assert.Equal("second;1;", File.ReadAllText(secondFile).Substring(0, 9));
            Assert.DoesNotContain("first;", File.ReadAllText(secondFile));
        }

        [Fact]
        public void InteractiveDiagnosticsReturnsCompletedActionsThenClears()
        {
            ExternalInterface.BeginDiagnostics();
            ExternalInterface.OnActionBegin("done", false);
            ExternalInterface.OnActionEnd("done", null);
            ExternalInterface.OnActionBegin("open", false);

            // Only completed actions are returned: "open" was never ended and is absent, and the
            // statistics are cleared afterwards.
            string lines = ExternalInterface.EndDiagnostics();

            Assert.Equal("done;1;", lines.Substring(0, 7));
            Assert.DoesNotContain("open;", lines);
            Assert.Null(ExternalInterface.GetActionPerformanceInfo("done"));
        }

        [Fact]
        public void GroupActionTimesEachNestedRunAndAddsThemToItsParent()
        {
            ExternalInterface.BeginDiagnostics();
            ExternalInterface.OnActionBegin("parent", false);
            // Beginning the same group action while it is still running starts a nested run; each
            // end closes one run.
            ExternalInterface.OnActionBegin("group", true);
            Thread.Sleep(50);
            ExternalInterface.OnActionBegin("group", true);
            Thread.Sleep(20);
            ActionPerformanceInfo parent = ExternalInterface.GetActionPerformanceInfo("parent");
            ExternalInterface.OnActionEnd("group", parent);
            ExternalInterface.OnActionEnd("group", parent);
            ExternalInterface.OnActionEnd("parent", null);
            ActionPerformanceInfo group = ExternalInterface.GetActionPerformanceInfo("group");
            ExternalInterface.EndDiagnostics();

            Assert.Equal(2, group.CallCount);
            // Begins about 50 ms apart and ends about 20 ms after the second begin mean runs of
            // roughly 20 and 70 ms; the expected order fits the inner run being closed first.
            Assert.True(group.TimeFirstCall < group.LastTime);
            // Both runs are charged to the parent, so its inner time equals the group's total.
            Assert.Equal(group.TotalTime, parent.TotalTimeInnerMethods);

            // Outside interactive diagnostics, a group-flagged begin with a one-argument end still
            // logs one CSV row with one call.
            ExternalInterface.OnActionBegin("group alone", true);
            ExternalInterface.OnActionEnd("group alone");
            Assert.Equal(1, ExternalInterface.GetActionPerformanceInfo("group alone").CallCount);
            Assert.Equal("group alone", File.ReadAllLines(CsvFile).Last().Split(';')[2]);
        }

        [Fact]
        public void MinAndMaxLeaveOutTheFirstCall()
        {
            ExternalInterface.BeginDiagnostics();
            // Sleeps of 150, 10 and 60 ms: leaving out the first call should give a minimum near
            // 10, a maximum near 60 and a first call near 150, in columns 4, 5 and 6.
            foreach (int sleep in new[] { 150, 10, 60 })
            {
                ExternalInterface.OnActionBegin("timed", false);
                Thread.Sleep(sleep);
                ExternalInterface.OnActionEnd("timed", null);
            }

            string[] timed = Fields(ExternalInterface.EndDiagnostics(), "timed");
            long min = long.Parse(timed[4]), max = long.Parse(timed[5]), first = long.Parse(timed[6]);
            Assert.True(min < 60 && min < max && max < first, string.Join(";", timed));
        }
    }
}
