/*
 * Hands paint support and painting to a new TransparentImageEditor on each call, so that helper
 * always runs with its default settings. It also holds an equality comparer whose setter calls a
 * virtual hook only when a different instance is assigned, so subclasses can react to the change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.TypeEditors
{
    public class TransparentImageFlexiEditor : LTTypeEditor
    {
        public TransparentImageFlexiEditor() : base()
        {
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            TransparentImageEditor hilfsE = new TransparentImageEditor();

            return hilfsE.GetPaintValueSupported(context);
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Eigener Editor
            TransparentImageEditor hilfsE = new TransparentImageEditor();
            // The comparer held here is not passed on to the helper.
            hilfsE.PaintValue(e);
        }

        private IEqualityComparer<Graphics.TransparentImage.TransparentImage?>? _eqTi = null;
        public IEqualityComparer<Graphics.TransparentImage.TransparentImage?>? TransparentImageEqualityComparer
        {
            get
            {
                return _eqTi; 
            }
            set
            {
                // A reference comparison: assigning the same comparer again, or null again, does
                // not call the hook.
                if (_eqTi == value)
                    return;

                _eqTi = value;
                OnTransparentImageEqualityComparerChanged();
            }
        }

        /// <summary>
        /// Zu überschreiben für die Flexi-Eigenschaften
        /// </summary>
        protected virtual void OnTransparentImageEqualityComparerChanged()
        { }
    }
}
