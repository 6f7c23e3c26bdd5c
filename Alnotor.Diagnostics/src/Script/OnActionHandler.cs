/*
 * Holds an action id or name, a script text and run and stop counters; nothing here reads or
 * changes them, so what they mean is set by the code that uses this type.
 */
namespace Alnotor.Diagnostics.Script
{
    public class OnActionHandler
    {
        string _actionIdOrName;
        string _smartScript;
        private int _stopCounter;
        private int _runCounter;

        public string ActionIdOrName
        {
            get { return _actionIdOrName; }
            set { _actionIdOrName = value; }
        }

        public string SmartScript
        {
            get { return _smartScript; }
            set { _smartScript = value; }
        }

        public int StopCounter
        {
            get { return _stopCounter; }
            set { _stopCounter = value; }
        }

        public int RunCounter
        {
            get { return _runCounter; }
            set { _runCounter = value; }
        }
    }
}
