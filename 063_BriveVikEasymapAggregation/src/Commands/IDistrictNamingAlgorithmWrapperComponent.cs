/*
 * Wraps a naming algorithm as a tree component for the selection dialog. Its caption and name come
 * from a given component, or by default from the algorithm's naming source, and its icon comes
 * from the naming source when that provides one.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Commands.Internal;

namespace BriveVik.Easymap.Aggregation.Commands
{
  internal class IDistrictNamingAlgorithmWrapperComponent: LTComponent, IIconProvider
  {
    public IDistrictNamingAlgorithmWrapperComponent(IDistrictNamingAlgorithm nAlg)
      :this(nAlg, nAlg.NamingSource as ILTComponent)
    {
    }

    public IDistrictNamingAlgorithmWrapperComponent(
      IDistrictNamingAlgorithm nAlg, ILTComponent showThis)
    {
      this.Tag = nAlg;
      if (showThis != null)
      {
        this.Caption = showThis.Caption;
        this.Name = showThis.Name;
      }      
      // The algorithm description is appended to the caption: "Roads" with description "by area"
      // becomes "Roads: by area".
      if (this.Tag.Description != null)
        Caption = Caption + ": " + this.Tag.Description;
    }

    public IDistrictNamingAlgorithm Tag { get; internal set; }

    IImage IIconProvider.GetIcon(IconProviderArgs args)
    {
      IIconProvider ip = this.Tag.NamingSource as IIconProvider;
      if (ip != null)
        return ip.GetIcon(args);
      return null;
    }
  }
}
