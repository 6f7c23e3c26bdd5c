/*
 * Links host actions to command scripts. On first use the singleton is read by XmlSerializer from
 * TestScript.xml in the assembly's folder. ExternalInterface.OnActionEndWait passes each action to
 * OnActionBegin, which finds a handler by id or name, counts the run and hands its SmartScript to
 * CommandExecutorHelper. Each handler's StopCounter limits how many times its script runs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Alnotor.Diagnostics;

namespace Alnotor.Diagnostics.Script
{
    public class TestScript
    {
        static TestScript _instance;
        public static TestScript Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Instance loads only once, so later edits to the file are not seen here.
                    _instance = TestScript.Load();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Starts as an empty array, so with no script OnActionBegin matches nothing. The public
        /// setter lets XmlSerializer fill it from the file.
        /// </summary>
        OnActionHandler[] _handlers = new OnActionHandler[0];
        
        private TestScript()
        {
        }

        public OnActionHandler[] Handlers
        {
            get { return _handlers; }
            set { _handlers = value; }
        }

        /// <summary>
        /// Only the first handler whose id or name matches is used. Once its limit is reached,
        /// later matches are not tried.
        /// </summary>
        public void OnActionBegin(string id, string name)
        {
            foreach(OnActionHandler handler in _handlers)
            {
                // Ordinary string equality, so the match is case-sensitive.
                if ((handler.ActionIdOrName == id) || (handler.ActionIdOrName == name))
                {
                    // A StopCounter of zero or less means no limit. With 3, the script runs on the
                    // first three matches and later matches are dropped.
                    if (handler.StopCounter > 0)
                    {
                        if (handler.RunCounter >= handler.StopCounter)
                        {
                            break;
                        }
                    }
                    // The run is counted before the script starts, so a script that throws still
                    // uses up one run. The exception reaches OnActionEndWait, which swallows it.
                    handler.RunCounter++;
                    // Runs on the caller's thread, so a sleep command delays the host action until
                    // it finishes.
                    CommandExecutorHelper.Instance.Run(handler.SmartScript);
                    return;
                }
            }
        }

        static string _scriptFileName;

        private static string GetScriptFileName()
        {
            if (_scriptFileName == null)
            {
                string appFolder = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
                if (!string.IsNullOrEmpty(appFolder)) { appFolder = Path.GetDirectoryName(appFolder); }
                _scriptFileName = Path.Combine(appFolder, "TestScript.xml");
            }
            return _scriptFileName;
        }

        /// <summary>
        /// A missing or unreadable file gives an empty script with no handlers.
        /// </summary>
        public static TestScript Load()
        {
            XmlSerializer ser = new XmlSerializer(typeof(TestScript));

            if (!File.Exists(GetScriptFileName())) { return new TestScript(); }
 
            try
            {
                using (FileStream fs = new FileStream(GetScriptFileName(), FileMode.Open, FileAccess.Read))
                using (XmlReader reader = XmlReader.Create(fs))
                {
                    return ser.Deserialize(reader) as TestScript;
                }
            }
            catch (Exception)
            {
                // Any I/O or XML error, including a malformed file, ends in an empty script.
                return new TestScript();
            }
        }
    }
}
