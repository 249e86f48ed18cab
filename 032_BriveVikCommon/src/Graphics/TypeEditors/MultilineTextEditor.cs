/*
 * Marks a string property as multiline text, keeping LTTypeEditor's behaviour except that it
 * reports no value painting, so the grid draws no preview.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Graphics.TypeEditors
{
    /// <summary>
    /// Markiert eine String-Eigenschaft als mehrzeiligen Text. 
    /// </summary>
    public class MultilineTextEditor : LTTypeEditor
    {
        public MultilineTextEditor()
        {
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
