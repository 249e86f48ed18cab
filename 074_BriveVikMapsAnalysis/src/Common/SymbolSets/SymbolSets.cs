/*
 * Declares an empty internal class with just a parameterless constructor.
 */
namespace BriveVik.Maps.Analysis.Common.SymbolSets
{
  internal class SymbolSets
  {
    public SymbolSets()
    {
    }
  }
}
