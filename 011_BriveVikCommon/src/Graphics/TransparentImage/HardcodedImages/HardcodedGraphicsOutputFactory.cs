/*
 * Maps image files and metafiles to IHardcodedGraphicsOutput instances that draw in their place.
 * Lookup by filename uses a list, built once from an embedded XML resource, that pairs upper-cased
 * file names with instances of the named output class. Lookup by image parses the metafile
 * description for a HardcodedGraphicsOutputClass argument, creates the named type, and caches the
 * result or null under the image's hash code. Errors while loading or creating instances are
 * traced and either skip the entry or yield null instead of propagating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using BriveVik.Drawing;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.Xml;
using BriveVik.Drawing.Imaging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
    public class HardcodedGraphicsOutputFactory
    {
        class FileDescriptor
        {
            public string Filename;
            public IHardcodedGraphicsOutput OutputInstance;
        }

        /// <summary>
        /// Null until the first filename lookup; FillList fills it once and it is not rebuilt, even
        /// when loading left it empty.
        /// </summary>
        static List<FileDescriptor> m_fileTranslation = null;

        const string hgoClassTag = "HardcodedGraphicsOutputClass";

        static void FillList()
        {
            // Assigned before parsing, so a failure still leaves an empty list and later lookups
            // do not retry the load.
            m_fileTranslation = new List<FileDescriptor>();
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(BriveVik.Common.Properties.Resources.HardcodedGraphicOutput);
                var nodes = doc.SelectNodes("//*/file_output/file");
                foreach (System.Xml.XmlNode node in nodes)
                {
                    try
                    {
                        // Names are stored upper-cased to match the upper-cased filename in the
                        // lookup, which makes the comparison case-insensitive.
                        string filename = node.Attributes["name"].Value.ToUpperInvariant();
                        FileDescriptor fntrl = new FileDescriptor();
                        fntrl.Filename = filename;
                        System.Type t = System.Type.GetType(node.Attributes["output_class"].Value);
                        object o = Activator.CreateInstance(t);
                        IHardcodedGraphicsOutput ifnc = o as IHardcodedGraphicsOutput;
                        fntrl.OutputInstance = ifnc;
                        // Instances that do not implement the interface are dropped; a missing
                        // attribute or unknown type throws, is traced, and the loop continues with
                        // the next node.
                        if (ifnc != null)
                            m_fileTranslation.Add(fntrl);
                    }
                    catch (Exception err)
                    {
                        TraceHelper.TraceError(err, true);
                    }
                }
            }
            catch (Exception err)
            {
                TraceHelper.TraceError(err, true);
            }
        }

        /// <summary>
        /// Return an instance of hardcoded output by filename
        /// </summary>
        /// <param name="filename">The filename to match against the instance array</param>
        /// <returns>the matching instance or null</returns>
        public static IHardcodedGraphicsOutput GetHardcodedGraphicsOutput(string filename)
        {
            if (m_fileTranslation == null) FillList();
            // Only the file name part is compared, so "img/logo.wmf" matches an entry named
            // "LOGO.WMF".
            filename = Path.GetFileName(filename).ToUpperInvariant();
            foreach (FileDescriptor fnc in m_fileTranslation)
                if (filename == fnc.Filename)
                    return fnc.OutputInstance;

            return null;
        }

        /// <summary>
        /// A null value records that an image was already checked and has no hardcoded output.
        /// </summary>
        static Dictionary<int, IHardcodedGraphicsOutput> s_deliveredOutputs = new Dictionary<int, IHardcodedGraphicsOutput>();

        public static IHardcodedGraphicsOutput GetHardcodedGraphicsOutput(IImage image)
        {
            IMetafile mf = image as IMetafile;
            if (mf == null) return null;
            IHardcodedGraphicsOutput outretr = null;
            if (s_deliveredOutputs.TryGetValue(image.GetHashCode(), out outretr))
                return outretr;

            // Null is stored first so that every early return below leaves the image marked as
            // checked, and later calls return null without reading the description again.
            s_deliveredOutputs[image.GetHashCode()] = null; // schreibe null damit man bei mehrfach schauen nicht immer neu parsen muss

            string description = null;
            Hashtable args;
            try
            {
                description = mf.Description;
            }
            catch (Exception err)
            {
                TraceHelper.TraceError(err, true);
                return null;
            }

            if (string.IsNullOrEmpty(description)) return null;
            // A cheap text check before full parsing: the description must contain
            // "HardcodedGraphicsOutputClass=".
            if (!description.Contains(hgoClassTag + '=')) return null;

            args = ArgumentParser.Parse(description);

            if (!args.ContainsKey(hgoClassTag)) return null;

            try
            {
                string hgoClassName = (string)args[hgoClassTag];
                Type t = Type.GetType(hgoClassName);
                // An unqualified name is retried as a type in this namespace of the
                // BriveVik.Common assembly, so "BorderedEquiRauteGraphicOutputs" resolves to its
                // full name.
                if (t == null)
                    hgoClassName = "BriveVik.Common.Graphics.TransparentImage.HardcodedImages." + hgoClassName + ", BriveVik.Common";
                t = Type.GetType(hgoClassName);
                // A type that does not implement the interface returns null and keeps the cached
                // null.
                if (t != null && !typeof(IHardcodedGraphicsOutput).IsAssignableFrom(t))
                    return null;
                object o = Activator.CreateInstance(t);
                IHardcodedGraphicsOutput outInstance = o as IHardcodedGraphicsOutput;
                // Only a successful instantiation replaces the cached null.
                s_deliveredOutputs[image.GetHashCode()] = outInstance;
                return outInstance;
            }
            catch (Exception err)
            {
                TraceHelper.TraceError(err, true);
                return null;
            }
        }
    }
}
