namespace BriveVik.Maps.Layout.Winforms.Styles.Special
{
    using Common.Controls.TypeEditors.Forms;
    using Common.Graphics;
    using Common.TypeEditors;
    using Layout.Styles.Special;

    /// <summary>
    /// An editor to editor the BrushVorlage. It inherits from BrushVorlageEditor, but doesn't show a hatch brush selection combobox
    /// and only shows empty, solid and texture as choices.
    /// </summary>
    [BaseTypeEditor(typeof(BrushVorlageNoHatchEditor))]
    public class BrushVorlageNoHatchEditorWinforms : BrushVorlageEditorWinforms
    {
        #region Overridden members from BrushVorlageEditorWinforms

        /// <summary>
        /// Calls the base first so the first colour stays locked, then narrows the fill kinds on
        /// top of that.
        /// </summary>
        protected override void OnCreatedEditForm(BrushEditForm form)
        {
            base.OnCreatedEditForm(form);

            // Hatch is left out of the set, so only empty, solid and texture fills can be chosen.
            form.AllowedTypes = BrushTypes.Empty | BrushTypes.Solid | BrushTypes.Texture;
        }

        #endregion
    }
}
