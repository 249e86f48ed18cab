/*
 * Holds settings for font editing: an optional list of font sizes, a preview flag that defaults to
 * true, an AllowEditSize switch that defaults to true and a replaceable factory for
 * FontEditorMultiselectionHelper. It reports that it paints no value preview.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Graphics.TypeEditors.Helpers;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.TypeEditors
{
    [ConvertAlways()]
    public class FontEditor : LTTypeEditor
    {
        /// <summary>
        /// Null unless assigned.
        /// </summary>
        public int[] AvailableFontSizes { get; set; }
        public bool ShowFontPreview { get; set; } = true;

        /// <summary>
        /// Ermöglicht Bearbeiten der Größe
        /// </summary>
        protected virtual bool AllowEditSize { get { return true;  } }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Null unless set; DefaultCreateFontEditorMultiselectionHelper matches this delegate's
        /// signature and can be assigned here.
        /// </summary>
        public Func<ITypeDescriptorContext,FontEditorMultiselectionHelper> FontEditorMultiselectionHelperFactory { get; set; }

        public static FontEditorMultiselectionHelper DefaultCreateFontEditorMultiselectionHelper(ITypeDescriptorContext context)
        {
            return new FontEditorMultiselectionHelper(context);
        }
    }
}
