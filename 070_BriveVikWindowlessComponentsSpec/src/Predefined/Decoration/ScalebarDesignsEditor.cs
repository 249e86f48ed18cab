/*
 * Enum editor offering the same four ScalebarDesigns values as ScalebarDesignsConverter, each
 * paired by position with a XAML image resource, so both arrays must keep matching order.
 */
using K = BriveVik.WindowlessComponents.Special.Predefined.Decoration.Internal.ScaleElements.ScaleElement_Resources;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
  {
  public class ScalebarDesignsEditor : Common.Controls.TypeEditors.GenericXamlImageEnumEditor
    {
    public ScalebarDesignsEditor ()
      : base (new object[] {ScalebarDesigns.Blocks, ScalebarDesigns.DoubleBlocks, ScalebarDesigns.UpwardStrokes, ScalebarDesigns.CrossingStrokes},
        new[] {K.ScaleDesign_Bloecke_Xaml, K.ScaleDesign_Doppelbloecke_Xaml, K.ScaleDesign_UpwardStrokes_Xaml, K.ScaleDesign_CrossingStrokes_Xaml})
        {
        }
    }
  }
