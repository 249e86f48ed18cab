/*
 * Lets the user edit one style of a Melrania layer, its position-arrow style, through the
 * StylesEditor base, which receives it as a one-entry list.
 */
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors
{
    public class OriginalpositionZeigenEditor : StylesEditor
    {
        private IContainer components;

        public OriginalpositionZeigenEditor(MelraniaLogicalLayer layer)
        {
            InitializeComponent();

            var editedStyles = new List<IStyle>();
            editedStyles.Add(layer.StylePosArrowsInternal);
            // The list is filled before it is assigned, so EditedStyles receives it already
            // complete.
            EditedStyles = editedStyles;
            
            // This runs after InitializeComponent, so it replaces the name set there.
            this.Name = "Originalpositionen";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(OriginalpositionZeigenEditor));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "OriginalpositionZeigenEditor";
            this.ResumeLayout(false);
        }
    }
}
