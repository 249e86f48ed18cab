using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;

namespace BriveVik.Common.Controls.DataGridView
{
  /// <summary>
  /// Erlaubt das Editieren von Pinsel mit der einstellbaren Liste der Pinselarten, die gewählt werden können!
  /// </summary>
  class KlassenlisteBrushEditor : BrushDropDownEditorWinforms
  {
    /// <summary>
    /// Gibt diejenigen Pinselarten an, die in der Gestaltung des Pinsels verwendet werden dürfen
    /// </summary>
    public BrushTypes AllowedBrushTypes { get; set; } = BrushTypes.All;

    /// <summary>
    /// Ctor
    /// </summary>
    public KlassenlisteBrushEditor()
      : base()
    { }

    /// <summary>
    /// Gibt die erlaubten Pinselarten zurück
    /// </summary>
    /// <returns></returns>
    protected override BrushTypes GetAllowedBrushTypes()
    {
      // The base editor asks for this when it builds its choices, so a change affects only editing
      // that starts after it.
      return AllowedBrushTypes;
    }
  }
}
