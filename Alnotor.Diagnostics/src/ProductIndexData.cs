/*
 * Hands out barcodes one at a time from a tab-separated product index file, looping back to the
 * start of the file when it runs out. A single lazily created instance keeps one open reader, so
 * successive calls continue where the last left off. Lines are read, blank ones skipped, and each
 * is split and checked until a valid barcode is found.
 */
using System;
using System.IO;

namespace Alnotor.Diagnostics
{
    public class ProductIndexData
    {
        static ProductIndexData _instance;

        private static string _indexFileName;

        /// <summary>
        /// Created on first access without locking, so two threads racing here could each build an
        /// instance.
        /// </summary>
        public static ProductIndexData Instance
        {
            get
            {
                if (_instance == null) { _instance = new ProductIndexData(); }
                
                return _instance;
            }
        }

        private ProductIndexData()
        {
             
        }

        /// <summary>
        /// The path is built once and cached for the life of the process.
        /// </summary>
        public static string GetIndexFileName()
        {
            if (_indexFileName == null)
            {
                _indexFileName = Path.Combine(ExternalInterface.CoreUtils.GetDataBaseFolder(), "productsIndex.txt");
            }
            return _indexFileName; 
        }

        /// <summary>
        /// Expects lines of the form keys TAB rest, where keys are separated by "|" and the last
        /// key is all digits. Any other line is skipped. An index with no valid line never returns.
        /// </summary>
        public string GetNextBarcode()
        {
            while (true)
            {
                // For example "a|b|4600123\tinfo" splits into two fields, the keys "a", "b" and
                // "4600123", and returns "4600123".
                string[] fields = GetNextNonEmptyLine().Split('\t');
                if (fields.Length != 2)
                {
                    continue;
                }

                string[] keys = fields[0].Split('|');
                if (keys.Length <= 1)
                {
                    continue;
                }

                string barcode = keys[keys.Length - 1];
                if (!IsValidBarcode(barcode))
                {
                    continue;
                }
                return barcode;
            }
        }

        /// <summary>
        /// Only checks that the file is present; GetNextBarcode opens it directly and will fail if
        /// it is not.
        /// </summary>
        public bool Exists
        {
            get
            {
                return File.Exists(GetIndexFileName());
            }
        }

        private bool IsValidBarcode(string barcode)
        {
            if (string.IsNullOrEmpty(barcode)) { return false; }

            foreach (char c in barcode)
            {
                // char.IsDigit accepts any Unicode decimal digit, not just 0 to 9.
                if (!char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        StreamReader _sr;
        private StreamReader GetStreamReader()
        {
            if (_sr == null)
            {
                _sr = new StreamReader(GetIndexFileName());
            }
            return _sr;
        }

        /// <summary>
        /// At end of file the reader is closed and reopened, so reading wraps to the first line; an
        /// empty file yields null again.
        /// </summary>
        private string GetNextLine()
        {
            string line = GetStreamReader().ReadLine();
            if (line == null)
            {
               _sr.Close();
               _sr = null;
               line = GetStreamReader().ReadLine();
            }
            return line;
        }

        private string GetNextNonEmptyLine()
        {
            string line = "";
            do
            {
                line = GetNextLine();
                
            } while(string.IsNullOrEmpty(line));            
            
            return line;
        }
    }
}
