/*
 * Parses a method file in two steps. check reads every line and builds an empty TranslateMethod
 * from the header, then read adds one TranslateTable for each later line. read uses the lines and
 * method that check left behind, so check must come first and succeed, and getMethod then returns
 * the filled method. A parse error makes either step return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MelleZo
{
    /// <summary>
    /// Reads one method file: the first line "methodID;name", then one table a line
    /// "ID;Name;ComputerID;File1T;File2T;File3T;File1B;File2B;File3B;Option;Settings".
    /// </summary>
    class MethodFileReader : ITranslatorMethodReader
    {
        private string path;
        private string[] lines;
        private TranslateMethod method;

        public MethodFileReader(string path)
        {
            this.path = path;
        }

        public bool check()
        {
            try
            {
                lines = File.ReadAllLines(path);
                // A header with no ';' or with a non-numeric ID throws, and the catch turns this
                // into false. An empty file fails at lines[0].
                string[] head = lines[0].Split(';');
                method = new TranslateMethod(new List<TranslateTable>()) { ID = Int32.Parse(head[0]), Name = head[1] };
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool read()
        {
            try
            {
                for (int i = 1; i < lines.Length; i++)
                {
                    // Blank lines, such as a trailing one, are skipped rather than failing the
                    // split.
                    if (lines[i].Trim().Length == 0)
                        continue;
                    string[] p = lines[i].Split(';');
                    method.getTables().Add(new TranslateTable
                    {
                        ID = Int32.Parse(p[0]),
                        Name = p[1],
                        ComputerID = Int32.Parse(p[2]),
                        File1T = p[3],
                        File2T = p[4],
                        File3T = p[5],
                        File1B = p[6],
                        File2B = p[7],
                        File3B = p[8],
                        Option = Int32.Parse(p[9]),
                        Settings = Int32.Parse(p[10])
                    });
                }
                // A file that has a header but no tables counts as a failure.
                return method.getTables().Count > 0;
            }
            catch
            {
                return false;
            }
        }

        public TranslateMethod getMethod()
        {
            return method;
        }
    }
}
