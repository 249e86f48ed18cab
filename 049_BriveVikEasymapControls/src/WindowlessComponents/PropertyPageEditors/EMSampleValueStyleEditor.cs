/*
 * Adapts the sample-value style type editor for legends. EMSampleValueStyleEditor turns a chosen
 * TransparentImage into a SampleValueStyle by reading a RectElementAppearance from the description
 * of a metafile image. It edits images through TransparentImageFlexiEditorWinformsLegendOptimized,
 * which offers a drop-down of remembered legend samples once the shared EMLegendSampleRectMruList
 * holds at least two entries. That list is kept in a static field, loaded once, and supplies its
 * own registry entry names and legend search folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Imaging;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.UI;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    public class EMSampleValueStyleEditor : SampleValueStyleTypeEditor
    {
        public EMSampleValueStyleEditor()
        {
        }


        protected override LTTypeEditor CreateTransparentImageEditor()
        {
            return new TransparentImageFlexiEditorWinformsLegendOptimized();
        }
        /// <summary>
        /// Equals the enum type name plus "=", so the Contains check below filters cheaply before
        /// the description is parsed.
        /// </summary>
        static string mfDescrTag = "RectElementAppearance=";

        protected override SampleValueStyle ToSampleValueStyle(TransparentImage ti)
        {
            // A null image or an image that is not a metafile leaves mf null and falls through to
            // the base conversion.
            IMetafile mf = ti?.GetImage as IMetafile;

            if (mf != null)
            {
                string descr = mf.Description ?? string.Empty;
                if (descr.Contains(mfDescrTag))
                {
                    var args = ArgumentParser.Parse(descr);

                    if (args.ContainsKey(nameof(RectElementAppearance)))
                    {
                        RectElementAppearance appearance;
                        
                        // Enum.TryParse is case-sensitive here and also accepts numeric text; any
                        // other value falls through to the base conversion.
                        if(Enum.TryParse<RectElementAppearance>(args[nameof(RectElementAppearance)].ToString(), out appearance))
                        {
                            return new SampleValueStyle(appearance);
                        }
                    }
                }
            }
            return base.ToSampleValueStyle(ti);
        }
    }

    public class TransparentImageFlexiEditorWinformsLegendOptimized : TransparentImageFlexiEditorWinforms
    {
        static EMLegendSampleRectMruList _EMLegendSampleRectMruList;

        public TransparentImageFlexiEditorWinformsLegendOptimized()
        {
        }

        protected override LTTypeEditor CreateInnerEditor()
        {
            // With zero or one remembered samples a plain image editor is used; from two entries
            // on, the drop-down lists them.
            if (EMLegendSampleRectMruList.Count < 2)
                return new TransparentImageEditorWinforms();

            TransparentImageDropDownEditorWinforms dropDownEditor = new TransparentImageDropDownEditorWinforms();
            dropDownEditor.UseAlternateTransparentList = EMLegendSampleRectMruList;
            // Takes the base class's comparer, so the drop-down matches images by the same rule as
            // the rest of the flexi editor.
            dropDownEditor.TransparentImageEqualityComparer = base.TransparentImageEqualityComparer;
            return dropDownEditor;
        }

        /// <summary>
        /// Created and loaded on first access. Every later read calls RecheckInitDefaults instead,
        /// and CreateInnerEditor reads this property up to twice per call.
        /// </summary>
        static EMLegendSampleRectMruList EMLegendSampleRectMruList
        {
            get
            {
                if (_EMLegendSampleRectMruList == null)
                {
                    _EMLegendSampleRectMruList = new EMLegendSampleRectMruList();
                    _EMLegendSampleRectMruList.Load();
                }
                else
                {
                    _EMLegendSampleRectMruList.RecheckInitDefaults();
                }
                return _EMLegendSampleRectMruList;
            }
        }
    }

    public class EMLegendSampleRectMruList : TransparentImageMruList
    {
        public EMLegendSampleRectMruList()
        {
        }

        protected override string GetRegistryEntryList()
        {
            return "MRUListLegendSamples";
        }

        protected override string GetRegistryEntryListVersion()
        {
            return "MRUListLegendSamplesVer";
        }

        /// <summary>
        /// Yields the "Legenden" subfolder and then "Legend", each only if it exists; a null, empty
        /// or missing root yields nothing.
        /// </summary>
        protected override IEnumerable<string> GetSearchPaths(string searchRootPath)
        {
            if (string.IsNullOrEmpty(searchRootPath))
                yield break;

            if (!Directory.Exists(searchRootPath))
                yield break;

            string path = Path.Combine(searchRootPath, "Legenden");
            if (Directory.Exists(path))
                yield return path;

            path = Path.Combine(searchRootPath, "Legend");
            if (Directory.Exists(path))
                yield return path;
        }
    }
}
