/*
 * Type converter for ScaleBar.Design that pairs four ScalebarDesigns values by position with
 * resource texts, so both arrays must stay in the same order and length.
 */
using BriveVik.Common.TypeConverter;
using K = BriveVik.WindowlessComponents.Special.Predefined.Decoration.Internal.ScaleElements.ScaleElement_Resources;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
  {
  public class ScalebarDesignsConverter : KlartextTypeConverter
    {
    public ScalebarDesignsConverter ()
      : base (new object[] {ScalebarDesigns.Blocks, ScalebarDesigns.DoubleBlocks, ScalebarDesigns.UpwardStrokes, ScalebarDesigns.CrossingStrokes},
        new[] {K.ScaleDesign_Bloecke, K.ScaleDesign_Doppelbloecke, K.ScaleDesign_UpwardStrokes, K.ScaleDesign_CrossingStrokes})
        {
        }
    }
  }
