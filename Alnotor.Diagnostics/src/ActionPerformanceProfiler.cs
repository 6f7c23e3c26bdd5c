/*
 * Times named actions in milliseconds from Environment.TickCount and keeps per-id totals, call
 * counts, first-call and min/max durations, with self time worked out from time spent in nested
 * actions. ActionPerformanceProfiler owns a static dictionary of ActionPerformanceInfo keyed by
 * id, and every Begin must be paired with an End on the same id. A plain record keeps one pending
 * start and is reset by a second Begin, while GroupActionPerformanceInfo stacks starts so nested
 * or repeated Begin calls each close in reverse order. End(id) appends a row to a CSV file beside
 * the assembly. End(id, parent) adds the duration to the parent's inner time and, outside
 * interactive mode, schedules a 2000 ms debounced rewrite of a timestamped snapshot file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
 
namespace Alnotor.Diagnostics
{
    /// <summary>
    /// One timing record; between Begin and End, LastTime holds the raw tick count at the start,
    /// and only after End does it hold the elapsed milliseconds.
    /// </summary>
    public class ActionPerformanceInfo
    {
        protected string _id;
        protected string _name;
        protected string _className;
        protected long _callCount;
        protected long _totalTime;
        protected long _lastTime;
        protected bool _started;

        /// <summary>
        /// Wall-clock stamps used only by GetCsvString; the durations themselves come from tick
        /// counts.
        /// </summary>
        protected System.DateTime _beginDate;
        protected System.DateTime _endDate;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }

        public long CallCount
        {
            get { return _callCount; }
            set { _callCount = value; }
        }

        public long TotalTime
        {
            get { return _totalTime; }
            set { _totalTime = value; }
        }

        public long LastTime
        {
            get { return _lastTime; }
            set { _lastTime = value; }
        }

        /// <summary>
        /// Integer division truncates, for example 10 ms over 3 calls gives 3; zero calls give 0
        /// rather than throwing.
        /// </summary>
        public long AvgTime
        {
            get { return CallCount == 0 ? 0 : TotalTime / CallCount; }
        }

        /// <summary>
        /// Sum of the durations of child actions that ended with this record as their parent, so
        /// TotalTime minus this is the time spent in this action itself.
        /// </summary>
        public long TotalTimeInnerMethods
        {
            get;
            set;
        }

        public long TimeFirstCall
        {
            get;
            set;
        }

        public long SelfTimeFirstCall
        {
            get;
            set;
        }

        /// <summary>
        /// minTime and maxTime are only updated from the second call onward, so the first call's
        /// duration lives solely in TimeFirstCall; the sentinels long.MaxValue and -1 mark "no
        /// later call yet".
        /// </summary>
        protected long minTime = long.MaxValue;

        /// <summary>
        /// Falls back to TimeFirstCall while only one call has ended, so a single-call action
        /// reports the same value for min and max.
        /// </summary>
        protected long MaxTime
        {
            get
            {
                if (maxTime == -1)
                {
                    return TimeFirstCall;
                }
                return maxTime;
            }
        }

        protected long maxTime = -1;
        protected long MinTime
        {
            get
            {
                if (minTime == long.MaxValue)
                {
                    return TimeFirstCall;
                }
                return minTime;
            }
        }

        public virtual void Begin()
        {
            // Stores the start tick in LastTime; End turns it into a duration by subtracting it
            // from the current tick.
            LastTime = Environment.TickCount;
            _started = true;
            _beginDate = System.DateTime.Now;
        }

        public virtual bool End()
        {
            // An End without a matching Begin returns false and changes nothing, which End(id)
            // uses to skip logging.
            if (!_started) { return false; }

            LastTime = Environment.TickCount - LastTime;
            TotalTime += LastTime;
            // TimeFirstCall is captured before CallCount is incremented, so it is set exactly
            // once.
            if (CallCount == 0) { TimeFirstCall = LastTime; }
            CallCount += 1;
            _started = false;
            _endDate = System.DateTime.Now;

            // For example, calls of 50, 30 and 70 ms give TimeFirstCall 50, minTime 30 and maxTime
            // 70.
            if (CallCount > 1)
            {
                if (LastTime < minTime) { minTime = LastTime; }
                if (LastTime > maxTime) { maxTime = LastTime; }
            }

            return true;
        }

        public virtual bool EndWithParent(ActionPerformanceInfo parentActionPerformanceInfo)
        {
            if (!_started) { return false; }

            LastTime = Environment.TickCount - LastTime;
            TotalTime += LastTime;
            // Here SelfTimeFirstCall is set to the inner-methods total accumulated so far, not to
            // first-call time minus that total as the group variant does.
            if (CallCount == 0) { TimeFirstCall = LastTime; SelfTimeFirstCall = TotalTimeInnerMethods; }
            CallCount += 1;
            _started = false;
            _endDate = System.DateTime.Now;
            if (CallCount > 1)
            {
                if (LastTime < minTime) { minTime = LastTime; }
                if (LastTime > maxTime) { maxTime = LastTime; }
            }

            if (parentActionPerformanceInfo != null)
            {
                // Feeds the parent's self-time calculation; the parent must still be open, since
                // its own first-call figures are fixed when it ends.
                parentActionPerformanceInfo.TotalTimeInnerMethods += this.LastTime;
            }
            return true;
        }

        public override string ToString()
        {
            return string.Format("DIAGNOSTICS ACTION: '{0}'-{1}. Last call = {2}. Total call count = {3}. Total time = {4}. Avg Time = {5}",
                string.IsNullOrEmpty(Name) ? Id : Name, ClassName,
                LastTime, CallCount, TotalTime, AvgTime);
        }

        /// <summary>
        /// Row matching GetCsvHeader, nine semicolon-terminated fields in the same order.
        /// </summary>
        public string GetCsvString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(FormatDateTime(_beginDate)).Append(";");
            sb.Append(FormatDateTime(_endDate)).Append(";");
            sb.Append(Id).Append(";");
            sb.Append(Name).Append(";");
            sb.Append(ClassName).Append(";");
            sb.Append(LastTime).Append(";");
            sb.Append(CallCount).Append(";");
            sb.Append(TotalTime).Append(";");
            sb.Append(AvgTime).Append(";");
            return sb.ToString();
        }

        /// <summary>
        /// Snapshot row: id, calls, total, self time (total minus inner), min, max, first-call time
        /// and first-call self time; for example a total of 500 with 200 inner gives 300.
        /// </summary>
        public string GetCsvString2()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Id).Append(";");
            sb.Append(CallCount).Append(";");
            sb.Append(TotalTime).Append(";");
            sb.Append(this.TotalTime - this.TotalTimeInnerMethods).Append(";");
            sb.Append(this.MinTime).Append(";");
            sb.Append(this.MaxTime).Append(";");
            sb.Append(this.TimeFirstCall).Append(";");
            sb.Append(this.SelfTimeFirstCall).Append(";");
            return sb.ToString();
        }


        public static string GetCsvHeader()
        {
            // One column name per field of GetCsvString, each followed by a semicolon.
            return "Начало;Конец;ИД;Имя;Класс;Тек. время;Кол-во;Сум. время;Сред.Время;";
        }

        private static string FormatDateTime(System.DateTime dt)
        {
            // Day.month.year hours:minutes:seconds; D2 pads to two digits and leaves a four-digit
            // year as it is.
            return string.Format("{0:D2}.{1:D2}.{2:D2} {3:D2}:{4:D2}:{5:D2}", dt.Day, dt.Month, dt.Year, dt.Hour, dt.Minute, dt.Second);
        }
    }

    /// <summary>
    /// Keeps a stack of start ticks, so overlapping or recursive runs of the same id each measure
    /// their own span and close last-in, first-out.
    /// </summary>
    public class GroupActionPerformanceInfo : ActionPerformanceInfo
    {
        public override void Begin()
        {
            stack.Push(Environment.TickCount);
            _beginDate = System.DateTime.Now;
        }

        public override bool End()
        {
            return EndWithParent(null);
        }

        public override bool EndWithParent(ActionPerformanceInfo parentActionPerformanceInfo)
        {
            // An End with no pending Begin returns false, as in the base class.
            if (stack.Count == 0) { return false; }

            LastTime = Environment.TickCount - stack.Pop();
            TotalTime += LastTime;

            // Unlike the base class, first-call self time here subtracts the inner time already
            // recorded.
            if (CallCount == 0) { TimeFirstCall = LastTime; SelfTimeFirstCall = TimeFirstCall - TotalTimeInnerMethods; }
            CallCount += 1;
            _endDate = System.DateTime.Now;
            if (CallCount > 1)
            {
                if (LastTime < minTime) { minTime = LastTime; }
                if (LastTime > maxTime) { maxTime = LastTime; }
            }

            if (parentActionPerformanceInfo != null)
            {
                parentActionPerformanceInfo.TotalTimeInnerMethods += this.LastTime;
            }
            return true;
        }

        private Stack<long> stack = new Stack<long>();
    }
 
    public static class ActionPerformanceProfiler
    {
        /// <summary>
        /// Shared by all threads; every read or change happens under lock(_data), which is also the
        /// lock taken first before lockLogFile.
        /// </summary>
        private static Dictionary<string, ActionPerformanceInfo> _data = new Dictionary<string, ActionPerformanceInfo>();
        private static string _logFileName;

        /// <summary>
        /// Reuses an existing record for the id, so name and className are only applied the first
        /// time an id is seen.
        /// </summary>
        public static void Begin(string id, string name, string className)
        {
            lock (_data)
            {
                ActionPerformanceInfo it = null;
                if (_data.ContainsKey(id))
                {
                    it = _data[id];
                }
                else
                {
                    it = new ActionPerformanceInfo()
                    {
                        ClassName = className,
                        Id = id,
                        Name = name,
                        CallCount = 0,
                        TotalTime = 0,
                    };
                    _data[id] = it;
                }

                it.Begin();
            }
        }

        /// <summary>
        /// The first Begin for an id fixes whether it is a group record; later calls ignore
        /// isGroupAction.
        /// </summary>
        public static void Begin(string id, bool isGroupAction)
        {
            lock (_data)
            {
                ActionPerformanceInfo it = null;
                if (_data.ContainsKey(id))
                {
                    it = _data[id];
                }
                else
                {
                    if (isGroupAction)
                    {
                        it = new GroupActionPerformanceInfo();
                    }
                    else
                    {
                        it = new ActionPerformanceInfo();
                    }
                    it.CallCount = 0;
                    it.Id = id;
                    it.TotalTime = 0;
                    _data[id] = it;
                }

                it.Begin();
            }
        }

        /// <summary>
        /// Ends without a parent and, if the record was actually open, appends one CSV row to the
        /// file next to the assembly.
        /// </summary>
        public static void End(string id)
        {
            lock (_data)
            {
                if (!_data.ContainsKey(id)) { return; }
                ActionPerformanceInfo it = _data[id];
                if (it.End())
                {
                    LogToCsvFile(it);
                }
            }
        }

        /// <summary>
        /// Unknown ids are ignored; in interactive mode nothing is written, and the data stays for
        /// EndDiagnostics to collect.
        /// </summary>
        public static void End(string id, ActionPerformanceInfo parentActionPerformanceInfo)
        {
            lock (_data)
            {
                if (!_data.ContainsKey(id)) { return; }
 
                _data[id].EndWithParent(parentActionPerformanceInfo);
                if (!isInteractive)
                {
                    AddToLog();
                }
            }
        }

        private static ThreadTimeChecker timeChecker = null;

        /// <summary>
        /// Debounces writes: the first call starts a timer, later calls only mark activity, and
        /// WriteToLog runs on a tick that finds no new calls since the previous one.
        /// </summary>
        private static void AddToLog()
        {
            if (timeChecker == null)
            {
                timeChecker = new ThreadTimeChecker(new MethodInvoker(WriteToLog), timerInterval);
            }
            else
            {
                timeChecker.Add();
            }
        }

        public static object lockLogFile = new object();
        /// <summary>
        /// Rewrites the whole snapshot file from scratch (append is false) with one GetCsvString2
        /// row per id, including ids that have not ended yet.
        /// </summary>
        public static void WriteToLog()
        {
            lock (_data)
            {
                if (_data.Count == 0)
                {
                    return;
                }
                lock (lockLogFile)
                {

                    using (StreamWriter sw = new StreamWriter(DiagnosticsFileName, false))
                    {
                        foreach (ActionPerformanceInfo it in _data.Values)
                        {
                            sw.WriteLine(it.GetCsvString2());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flushes the current data, then drops the file name and all records so the next write
        /// goes to a freshly named file.
        /// </summary>
        public static void SetNewLog()
        {
            WriteToLog();
 
            lock (_data)
            {
                diagnosticsFileName = null;
                _data.Clear();
            }
        }

        public static object GetObjectForLockFile()
        {
            return lockLogFile;
        }

        public static string DiagnosticsFileName
        {
            get
            {
                if (diagnosticsFileName == null)
                {
                    string dir = ExternalInterface.CoreUtils.GetMainFolder();
                    // The name is made from the current time down to hundredths of a second and is
                    // cached until reset.
                    string fileName = System.DateTime.Now.ToString("yyyyMMddHHmmssff") + ".msprflr";
                    diagnosticsFileName = System.IO.Path.Combine(dir, fileName);
                }
                return diagnosticsFileName;
            }
        }

        public static void ResetDiagnosticsFileName()
        {
            diagnosticsFileName = null;
        }

        private static string GetLogFileName()
        {
            if (_logFileName == null)
            {
                // CodeBase is a URI, so Uri.LocalPath turns it into a file path before the
                // directory is taken.
                string appFolder = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
                if (!string.IsNullOrEmpty(appFolder)) { appFolder = Path.GetDirectoryName(appFolder); }
                _logFileName = Path.Combine(appFolder, "ActionDiagnostics.csv");
            }
            return _logFileName;
        }

        private static void LogToCsvFile(ActionPerformanceInfo info)
        {
            // Checks for the file before opening it, because opening in append mode creates it and
            // the header would then never be written.
            bool writeHeader = !File.Exists(GetLogFileName());
            using (StreamWriter sw = new StreamWriter(GetLogFileName(), true))
            {
                if (writeHeader)
                {
                    sw.WriteLine(ActionPerformanceInfo.GetCsvHeader());
                }

                sw.WriteLine(info.GetCsvString());
            }
        }

        private static int timerInterval = 2000;

        public static ActionPerformanceInfo GetActionPerformanceInfo(string actionId)
        {
            lock (_data)
            {
                if (_data.ContainsKey(actionId)) { return _data[actionId]; }
            }
            return null;
        }

        private static bool isInteractive = false;

        /// <summary>
        /// Switches End(id, parent) away from file writing and starts from an empty set of records.
        /// </summary>
        public static void BeginDiagnostics()
        {
            isInteractive = true;
            lock (_data)
            {
                _data.Clear();
            }
        }

        /// <summary>
        /// Returns one GetCsvString2 line per record that finished at least once, then clears all
        /// records and leaves interactive mode.
        /// </summary>
        public static string EndDiagnostics()
        {
            StringBuilder sb = new StringBuilder();
            lock (_data)
            {
                foreach (ActionPerformanceInfo it in _data.Values)
                {
                    if (it.CallCount > 0)
                    {
                        sb.AppendLine(it.GetCsvString2());
                    }
                }
                _data.Clear();
            }
            isInteractive = false;
            return sb.ToString();
        }

        private static string diagnosticsFileName = null;
    }
}
