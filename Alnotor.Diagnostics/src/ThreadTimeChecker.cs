using System.Threading;
 
namespace Alnotor.Diagnostics
{
    /// <summary>
    /// Debounce timer: runs the action once a full interval passes with no new calls. Calls that
    /// arrive while a tick is pending push the run back by one more interval.
    /// </summary>
    internal class ThreadTimeChecker
    {
        private int callsCount;
        System.Threading.Timer timer = null;
        private MethodInvoker action;
        private int interval;
        private object lockObject = new object();

        internal ThreadTimeChecker(MethodInvoker action, int interval)
        {
            this.action = action;
            this.interval = interval;

            CreateTimer();
        }

        private void CreateTimer()
        {
            lock (lockObject)
            {
                if (timer == null)
                {
                    callsCount = 0;
                    timer = new System.Threading.Timer(new TimerCallback(Timer_Tick), null, interval, interval);
                }
                else
                {
                    callsCount++;
                }
            }
        }
 
        /// <summary>
        /// A tick that sees pending calls only clears them and waits for the next tick. A tick with
        /// none disposes the timer inside the lock and then runs the action, so IsIdle turns true
        /// before the action runs.
        /// </summary>
        private void Timer_Tick(object state)
        {
            lock (lockObject)
            {
                if (callsCount > 0)
                {
                    callsCount = 0;
                    return;
                }

                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
            action();
        }

        /// <summary>
        /// After an idle period this creates a new timer rather than counting, so the count starts
        /// again at zero.
        /// </summary>
        internal void Add()
        {
            lock (lockObject)
            {
                if (timer == null)
                {
                    CreateTimer();
                    return;
                }

                callsCount++;
            }
        }

        internal bool IsIdle { get { return timer == null; } }
    }
 
}
