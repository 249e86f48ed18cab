/*
 * Collects source and destination path pairs and copies them together when Execute is called, in
 * the order they were added. Each copy first creates a missing destination folder and reports any
 * exception as false. Execute does not clear the queue.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.Helper {
    public class FileCopyCreator {
        List<Tuple<string, string>> m_filesToCopy = new List<Tuple<string, string>>();

        public void AddFile(string srcFileName, string destFileName ) {
            m_filesToCopy.Add(new Tuple<string, string>(srcFileName,destFileName));
        }

        public int Count {
            get {
                return m_filesToCopy.Count;
            }
        }

        public void Clear() {
            m_filesToCopy.Clear();
        }
        
        /// <summary>
        /// File.Copy is called without overwrite, so an existing destination throws, and the catch
        /// turns that into false.
        /// </summary>
        private static bool Copy( string srcFileName, string destFileName ) {
            try {
                var destinationFolder = Path.GetDirectoryName(destFileName);
                if( !string.IsNullOrEmpty(destinationFolder) && !Directory.Exists(destinationFolder) ) {
                    Directory.CreateDirectory(destinationFolder);
                }
                File.Copy(srcFileName, destFileName);
                return true;
            }
            catch(Exception) {
                return false;
            }
        }
        
        /// <summary>
        /// The &amp;= operator does not short-circuit, so every pair is attempted even after a
        /// failure. The result is true only if all copies succeed, and an empty queue returns true.
        /// </summary>
        public bool Execute() {
            bool returnValue = true;
            foreach( var f in m_filesToCopy ) {
                returnValue &= Copy(f.Item1, f.Item2);
            }
            
            return returnValue;
        }
    }
}
