using System;
using BriveVik.Drawing.Design;

namespace BriveVik.Drawing.Winforms.Design
{
    /// <summary>
    /// Abstrakte Type-Editor-Basisklasse.
    /// </summary>
    public class LTOnUITypeEditor : LTTypeEditor
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="uiTypeEditor">UITypeEditor.</param>
        public LTOnUITypeEditor(System.Drawing.Design.UITypeEditor uiTypeEditor)
        {
            // A null editor is rejected here, so every member can forward without a null check.
            if (uiTypeEditor == null)
            {
                throw new ArgumentNullException();
            }

            this.UITypeEditor = uiTypeEditor;
        }

        /// <summary>
        /// Gdi-Implementierung.
        /// </summary>
        public System.Drawing.Design.UITypeEditor UITypeEditor { get; private set; }

        /// <summary>
        /// Edit-Value.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="provider">Provider.</param>
        /// <param name="value">Wert.</param>
        /// <returns>Neuer Wert oder <code>value</code>.</returns>
        public override object EditValue(
            System.ComponentModel.ITypeDescriptorContext context,
            IServiceProvider provider,
            object value)
        {
            return this.UITypeEditor.EditValue(context, provider, value);
        }

        /// <summary>
        /// Gibt den Edit-Style wieder.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <returns>Edit-Style.</returns>
        public override LTTypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // The cast assumes LTTypeEditorEditStyle uses the same numeric values as
            // UITypeEditorEditStyle.
            return (LTTypeEditorEditStyle)this.UITypeEditor.GetEditStyle(context);
        }

        /// <summary>
        /// Gibt zurück, ob PaintValue unterstützt wird.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <returns><code>true</code>: PaintValue wird unterstützt.</returns>
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return this.UITypeEditor.GetPaintValueSupported(context);
        }

        /// <summary>
        /// Gibt an, ob das Dropdown-Fenster verkleinerbar ist.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get
            {
                return this.UITypeEditor.IsDropDownResizable;
            }
        }

        /// <summary>
        /// Wird aufgerufen, um einen Wert im <see cref="PropertyGridView" />-Ansichtsfeld zu zeichnen.
        /// </summary>
        /// <param name="e">Eine Instanz von <see cref="PaintValueEventArgs" />, die zum Zeichnen im Eigenschafteneinträge verwendet wird.</param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            // The arguments are rebuilt around the GDI+ forms of the graphics and bounds, because
            // the wrapped editor only draws on System.Drawing types.
            var efSys = new System.Drawing.Design.PaintValueEventArgs(
                e.Context,
                e.Value,
                e.Graphics.ToGDI(),
                e.Bounds.ToGDI());
            this.UITypeEditor.PaintValue(efSys);
        }
    }
}
