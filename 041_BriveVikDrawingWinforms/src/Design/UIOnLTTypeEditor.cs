using System;
using BriveVik.Drawing.Design;

namespace BriveVik.Drawing.Winforms.Design
{
    /// <summary>
    /// Type-Editor auf Lt-Type-Editor-Basis.
    /// </summary>
    public class UIOnLTTypeEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="ltTypeEditor">LT-Type-Editor.</param>
        public UIOnLTTypeEditor(LTTypeEditor ltTypeEditor)
        {
            // A null editor is rejected here, so every member can forward without a null check.
            if (ltTypeEditor == null)
            {
                throw new ArgumentNullException();
            }

            this.LtTypeEditor = ltTypeEditor;
        }

        /// <summary>
        /// LT-Type-Editor-Implementierung.
        /// </summary>
        public LTTypeEditor LtTypeEditor { get; private set; }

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
            return this.LtTypeEditor.EditValue(context, provider, value);
        }

        /// <summary>
        /// Gibt den Edit-Style wieder.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <returns>Edit-Style.</returns>
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // The cast assumes both edit-style enums share the same numeric values.
            return (System.Drawing.Design.UITypeEditorEditStyle)this.LtTypeEditor.GetEditStyle(context);
        }

        /// <summary>
        /// Gibt zurück, ob PaintValue unterstützt wird.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <returns><code>true</code>: PaintValue wird unterstützt.</returns>
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return this.LtTypeEditor.GetPaintValueSupported(context);
        }

        /// <summary>
        /// Gibt an, ob das Dropdown-Fenster verkleinerbar ist.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get
            {
                return this.LtTypeEditor.IsDropDownResizable;
            }
        }

        /// <summary>
        /// Wird aufgerufen, um einen Wert im <see cref="PropertyGridView" />-Ansichtsfeld zu zeichnen.
        /// </summary>
        /// <param name="e">Eine Instanz von <see cref="PaintValueEventArgs" />, die zum Zeichnen im Eigenschafteneinträge verwendet wird.</param>
        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
        {
            // The PropertyGrid's GDI+ graphics and bounds are wrapped in toolkit types before the
            // call is forwarded. The null-forgiving operator assumes e.Graphics is set.
            var efLt = new BriveVik.Drawing.Design.PaintValueEventArgs(
                e.Context,
                e.Value,
                e.Graphics!.FromGDI(),
                e.Bounds.FromGDI());
            this.LtTypeEditor.PaintValue(efLt);
        }
    }
}
