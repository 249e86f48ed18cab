using BriveVik.Common.Controls.PropertyEditors;

namespace BriveVik.Easymap.Aggregation.Components.Editors
{
    /// <summary>
    /// Property page for the informational data of a structure (where its assignment and district
    /// data come from); it shows them like any committable property grid.
    /// </summary>
    public class PropertyGridMitHinweis : CommitablePropertyGrid
    {
    }
}
