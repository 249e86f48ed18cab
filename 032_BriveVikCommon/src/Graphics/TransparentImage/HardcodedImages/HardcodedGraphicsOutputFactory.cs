/*
 * Finds the IHardcodedGraphicsOutput that draws an image, either by file name or from a metafile's
 * description. For file names, a list built lazily from an embedded XML resource pairs each
 * upper-cased name with an instance of its configured class. For metafiles, the description must
 * name a class under the key HardcodedGraphicsOutputClass. That name is resolved by Type.GetType,
 * with a fallback for older or bare names, and the result is cached per image hash code. Failures
 * are traced and give null rather than an exception.
 */
#region Importe

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Collections;
using System.Xml;

using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Common.Emf;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;

#endregion

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
    public class HardcodedGraphicsOutputFactory
    {
        private const string hgoClassTag = "HardcodedGraphicsOutputClass";

        private class FileDescriptor
        {
            public string Filename;
            public IHardcodedGraphicsOutput OutputInstance;
        }

        /// <summary>
        /// Stays null until the first lookup by file name, which calls FillList.
        /// </summary>
        private static List<FileDescriptor> m_fileTranslation = null;
        private static void FillList()
        {
            m_fileTranslation = new List<FileDescriptor>();

            // --------------------------

            try
            {
                XmlDocument doc = new XmlDocument();
                // Each file element under file_output supplies a name attribute and an
                // output_class attribute holding a type name.
                doc.LoadXml(Properties.Resources.HardcodedGraphicOutput);

            XmlNodeList usrs = doc.SelectNodes("//*/file_output/file");
            foreach (XmlNode n in usrs)
                {
                    try
                    {
                        // Upper-casing the name here and the lookup name later makes matching
                        // case-insensitive. A missing attribute or an unknown type throws, and
                        // only that entry is skipped.
                        string file_name = n.Attributes["name"].Value.ToUpperInvariant();

                        FileDescriptor fd = new FileDescriptor();
                        fd.Filename = file_name;

                        Type out_type = Type.GetType(n.Attributes["output_class"].Value);
                        object o = Activator.CreateInstance(out_type);
                        IHardcodedGraphicsOutput hgo = o as IHardcodedGraphicsOutput;
                        fd.OutputInstance = hgo;

                        // Classes that do not implement the interface are left out of the list.
                        if (hgo != null)
                        {
                            m_fileTranslation.Add(fd);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.TraceError(ex, true);
                    }

                } // foreach
            }
            catch (Exception ex)
            {
                // If the whole document fails to load, the list stays empty but not null, so
                // FillList is not retried.
                TraceHelper.TraceError(ex, true);
            }

            // --------------------------
        }

        public static IHardcodedGraphicsOutput GetHardcodedGraphicsOutput(string filename)
        {
            if (m_fileTranslation == null)
            {
                FillList();
            }

            // Only the file-name part is compared, e.g. "C:\data\Raute.emf" becomes "RAUTE.EMF".
            // If names repeat, the first matching entry wins.
            filename = Path.GetFileName(filename).ToUpperInvariant();
            foreach (FileDescriptor fd in m_fileTranslation)
            {
                if (filename == fd.Filename)
                {
                    return fd.OutputInstance;
                }
            }

            return null;

        } // GetHardcodedGraphicsOutput


        // Bug Nr. 2-00BJ4: Fehler in HTML-Versionskennzeichnung
        private static Dictionary<int, IHardcodedGraphicsOutput> s_deliveredOutputs = new Dictionary<int, IHardcodedGraphicsOutput>();

        /// <summary>
        /// Only metafiles are considered, and any other image gives null.
        /// </summary>
        public static IHardcodedGraphicsOutput GetHardcodedGraphicsOutput(IImage image)
        {
            IMetafile mf = image as IMetafile;
            if (mf == null)
            {
                return null;
            }

            { // Memoize
                IHardcodedGraphicsOutput hgo2 = null;
                // A stored null also counts as a hit, so an image whose resolution ended early or
                // failed returns null at once on later calls.
                if (s_deliveredOutputs.TryGetValue(image.GetHashCode(), out hgo2))
                {
                    return hgo2;
                }
                else
                {
                    // Namen schon mal reservieren
                    s_deliveredOutputs[image.GetHashCode()] = null;

                } // if
            }

            // --------------------------------

            string s = null;
            Hashtable ht;

            try
            {
                s = mf.Description;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
                return null;
            }

            // Metafiles without a description cannot name a class.
            if (string.IsNullOrEmpty(s)) // Schnelltest
            {
                return null;
            }

            // This cheap substring test skips parsing for most ordinary metafiles.
            if (!s.Contains("HardcodedGraphicsOutputClass="))
            {
                return null;
            }

            ht = ArgumentParser.Parse(s);
            if (!ht.ContainsKey(hgoClassTag))
            {
                return null;
            }

            try
            {
                // --------------------------------
                // Load the class for drawing from this metafile

                string key = (string)ht[hgoClassTag];

                Type t = Type.GetType(key);
                // Type.GetType returns null for names it cannot resolve, which triggers the
                // rewriting below.
                if (t == null) // Catch old designer output
                {
                    // An older assembly-qualified name, e.g. "X, BriveVik.Common", becomes "X,
                    // BriveVik.Common.Graphics".
                    if (key.EndsWith("BriveVik.Common"))
                    {
                        key += ".Graphics";
                    }
                    else
                    {
                        // A bare class name gets this namespace and assembly. For example,
                        // "BorderlessRauteGraphicOutputs" becomes
                        // "BriveVik.Common.Graphics.TransparentImage.HardcodedImages.BorderlessRauteGraphicOutputs,
                        // BriveVik.Common.Graphics".
                        key = string.Format("BriveVik.Common.Graphics.TransparentImage.HardcodedImages.{0}, BriveVik.Common.Graphics", key);
                    }
                }

                // If the rewritten name still does not resolve, t stays null.
                // Activator.CreateInstance then throws, and the catch below returns null.
                t = Type.GetType(key);

                // The null cache entry makes later calls for this image return null without
                // parsing again.
                if (t != null && !typeof(IHardcodedGraphicsOutput).IsAssignableFrom(t))
                {
                    s_deliveredOutputs[image.GetHashCode()] = null;
                    return null;
                }

                object o = Activator.CreateInstance(t);
                IHardcodedGraphicsOutput hgo = o as IHardcodedGraphicsOutput;

                // Speichern
                s_deliveredOutputs[image.GetHashCode()] = hgo;
                // The instance is cached, so every later call with the same hash code gets this
                // same object.
                return hgo;
            }
            catch (Exception ex)
            {
                // The cache keeps the null reserved earlier, so the failure is not retried for
                // this image.
                TraceHelper.TraceError(ex, true);
                return null;
            }

        } // GetHardcodedGraphicsOutput

    } // class

} // namespace
