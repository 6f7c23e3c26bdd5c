/*
 * Supplies barcodes to scan commands that do not name one. On first access the singleton loads
 * BarcodeList.txt from the assembly's folder, one entry per line. GetNextBarcode reads from the
 * product index while that file exists, and otherwise cycles through the loaded list using
 * _counter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Alnotor.Diagnostics.Script
{
    /// <summary>
    /// Source for barcodes when a scan command gives none.
    /// </summary>
    class BarcodesToScan
    {
        static BarcodesToScan _instance;
        /// <summary>
        /// Index of the next list entry. Load resets it, and GetNextBarcode wraps it to the start.
        /// </summary>
        int _counter;
        
        public static BarcodesToScan Instance 
        {
            get
            {
                if (_instance == null) 
                { 
                    _instance = new BarcodesToScan();
                    // The file is read only here. Calling Load again rereads it and restarts at
                    // the first entry.
                    _instance.Load();
                }
                return _instance; 
            }
        }

        private BarcodesToScan()
        {
        }

        List<string> _barcodeList = new List<string>();
        /// <summary>
        /// Resolved once and then cached for the life of the process.
        /// </summary>
        static string _barcodeListFileName;

        private static string GetBarcodeListFileName()
        {
            if (_barcodeListFileName == null)
            {
                string appFolder = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
                if (!string.IsNullOrEmpty(appFolder)) { appFolder = Path.GetDirectoryName(appFolder); }
                _barcodeListFileName = Path.Combine(appFolder, "BarcodeList.txt");
            }
            return _barcodeListFileName;
        }

        public void Load()
        {
            _barcodeList.Clear();
            // With no file the list stays empty, so GetNextBarcode returns "" unless the product
            // index exists.
            if (!File.Exists(GetBarcodeListFileName())) { return; }
            
            using (StreamReader sr = new StreamReader(GetBarcodeListFileName()))
            {
                string buf;
                while ((buf = sr.ReadLine()) != null)
                {
                    // Lines are added as they are, so a blank line in the file comes back as an
                    // empty barcode.
                    _barcodeList.Add(buf);
                }
            }
            _counter = 0;
        }

        /// <summary>
        /// The product index takes priority when it exists. Otherwise the list cycles: with 3
        /// entries the calls return 0,1,2,0,... An empty list gives "".
        /// </summary>
        public string GetNextBarcode()
        {
            // Checked on every call, so creating the index file switches the source at the next
            // call.
            if (ProductIndexData.Instance.Exists)
            {
                return ProductIndexData.Instance.GetNextBarcode();
            }

            if (_barcodeList.Count <= 0) { return ""; }
            // The wrap happens before the read, so _counter can equal Count after the last entry
            // until the next call.
            if (_counter >= _barcodeList.Count) { _counter = 0; }

            string s = _barcodeList[_counter];
            _counter++;
            return s;
        }
    }
}
