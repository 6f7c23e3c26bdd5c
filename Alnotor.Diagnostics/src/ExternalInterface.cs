/*
 * Static entry points that the host calls around its actions. Begin and end calls go to
 * ActionPerformanceProfiler, which keeps statistics keyed by action id, while OnActionEndWait
 * hands the action to the test script runner. The host supplies an ICoreUtils object through
 * CoreUtils: the profiler uses it to find the folder for its statistics file, the product index
 * uses it to find its data folder, and script commands use it for scans and memory reports. The
 * remaining methods pass straight through to the profiler's reporting and log-file control.
 */
using System;
 
namespace Alnotor.Diagnostics
{
    public interface ICoreUtils
    {
        /// <summary>
        /// Called by the "scan" script command. The barcode comes from the command or from
        /// BarcodesToScan, and it can be an empty string when neither has one.
        /// </summary>
        void PerformScan(string barcode);
        /// <summary>
        /// Called once every five scripts, with text such as "Command count: 6".
        /// </summary>
        void PrintMemory(string addInfo);
        /// <summary>
        /// Folder that holds productsIndex.txt.
        /// </summary>
        string GetDataBaseFolder();
        /// <summary>
        /// Folder in which the profiler creates its time-stamped statistics file.
        /// </summary>
        string GetMainFolder();
    }

    /// <summary>
    /// Parameterless callback type; the debounce timer runs WriteToLog through it.
    /// </summary>
    public delegate void MethodInvoker();

    public static class ExternalInterface
    {
        private static ICoreUtils _coreUtils;
 
        /// <summary>
        /// Despite the name, this starts any script bound to the action. It does not time anything.
        /// </summary>
        public static void OnActionEndWait(string id, string name, string className)
        {
            try
            {
                Script.TestScript.Instance.OnActionBegin(id, name);
            }
            catch (System.Exception)
            { }
        }
        /// <summary>
        /// Every entry point swallows all exceptions, so diagnostics can never break the host app.
        /// </summary>
        public static void OnActionBegin(string id, string name, string className)
        {
            try
            {
                ActionPerformanceProfiler.Begin(id, name, className);
            }
            catch (System.Exception)
            { }
        }

        public static void OnActionBegin(string id, bool isGroupAction)
        {
            try
            {
                ActionPerformanceProfiler.Begin(id, isGroupAction);
            }
            catch (System.Exception)
            { }
        }

        public static void OnActionEnd(string id)
        {
            try
            {
                ActionPerformanceProfiler.End(id);
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// Adds this call's time to the parent's inner time. Outside interactive mode it also
        /// schedules a delayed rewrite of the statistics file.
        /// </summary>
        public static void OnActionEnd(string id, ActionPerformanceInfo parentActionPerformanceInfo)
        {
            try
            {
                ActionPerformanceProfiler.End(id, parentActionPerformanceInfo);
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// Must be set before file names are resolved or scans run; many callers use it without a
        /// null check.
        /// </summary>
        public static ICoreUtils CoreUtils
        {
            get { return _coreUtils; }
            set { _coreUtils = value; }
        }

        /// <summary>
        /// Returns the registry's own entry, so its counters keep changing as calls end. An unknown
        /// id gives null. Unlike the On* methods, this call is not wrapped in a try block.
        /// </summary>
        public static ActionPerformanceInfo GetActionPerformanceInfo(string actionId)
        {
            return ActionPerformanceProfiler.GetActionPerformanceInfo(actionId);
        }

        public static void BeginDiagnostics()
        {
            ActionPerformanceProfiler.BeginDiagnostics();
        }

        /// <summary>
        /// Gives one line per action that completed at least once, then empties the registry.
        /// </summary>
        public static string EndDiagnostics()
        {
            return ActionPerformanceProfiler.EndDiagnostics();
        }

        public static void WriteToLog()
        {
            ActionPerformanceProfiler.WriteToLog();
        }

        /// <summary>
        /// After this call the next file name is built again from the current time.
        /// </summary>
        public static void SetNewLog()
        {
            ActionPerformanceProfiler.SetNewLog();
        }

        /// <summary>
        /// Code that takes this lock is kept out while WriteToLog rewrites the statistics file.
        /// </summary>
        public static object GetObjectForLockFile()
        {
            return ActionPerformanceProfiler.GetObjectForLockFile();
        }
    }
}
