namespace BriveVik.Classify.WinForms.UI
{
    /// <summary>
    /// The symbol classification editor's parameters, as the symbol set commands test an edit control's feature
    /// against them.
    /// </summary>
    public static class SymbolClassificationEditor
    {
        public static class EditParameter
        {
            /// <summary>The classification itself, whichever feature (colour, size, form) its symbols show.</summary>
            public const EditedFeature Klassifizierung = EditedFeature.None;
        }
    }
}
