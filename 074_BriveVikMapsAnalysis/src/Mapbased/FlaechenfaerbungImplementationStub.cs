using System;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Common.Graphics;

namespace BriveVik.Maps.Analysis.Mapbased
{
  /// <summary>
  /// Exposes the single classification of one EinfacheFlaechenfarbung to the shared
  /// classified-analysis editor as an implementation with exactly one object.
  /// </summary>
  class FlaechenfaerbungImplementationStub : IKlassifizierteAnalyseImplementation
  {
    protected EinfacheFlaechenfarbung m_ef;

    public FlaechenfaerbungImplementationStub(EinfacheFlaechenfarbung ef)
    {
      m_ef = ef;
    }

    // Anzahl Objekte
    public int Count 
    {
      get
      {
        // Always one object, so every index n handed to the other members refers to the same
        // classification.
        return 1;
      }
    }

    // die Klassifiziersung
    public Klassifizierung GetKlassifizierung(int n)
    {
      // The index n is ignored; every call returns the analysis's current classification.
      return m_ef.Klassifizierung;
    }

    /// <summary>
    /// Art des Tags im Array IKlassifizierteAnalyseImplementation.GetDataEntries(n)
    /// </summary>
    public Type TagType
    {
      // Null means the data entries carry no tag.
      get { return null; }
    }

    /// <summary>
    /// liefert ein bearbeitetes Objekt mit allen Attributen. Das Feld ist vor der Klassifizierung, aber
    /// nach Bearbeitung der Datentabelle.
    /// </summary>
    /// <param name="n">Index des Objekts</param>
    /// <returns>bearbeitete Objekte</returns>
    public EditedFeature GetEditedFeature(int n)
    {
      // There is only one object, so a fixed feature value stands in for every n.
      return EditedFeature.Color;
    }

    /// <summary>
    /// der Name des Objekts. Kann da die Redaktion nicht bekannt ist, nur Name erraten werden.
    /// </summary>    
    public string GetCaption(EditedFeature ef)
    {
      return KlassifizierteAnalyseImplementationHelper.GetDefaultCaption(ef);
    }

    public virtual AnalysisEditor GetEditor()
    {
      // A new editor per call, bound to this stub.
      FlaechenfaerbungImplementationEditor fe = new FlaechenfaerbungImplementationEditor(this);

      return fe;
    }

  }
}
