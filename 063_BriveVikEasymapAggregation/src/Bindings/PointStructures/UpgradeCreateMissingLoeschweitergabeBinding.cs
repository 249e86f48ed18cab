/*
 * Upgrade step that walks the point structures of the document's aggregation structure manager and
 * adds a PointStructureDataSourceErzwungeneLoeschweitergabeBinding to each PointStructure that has
 * none yet. Entries of other PointStructureBase types are skipped.
 */
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.Aggregation.Bindings.PointStructures
{
  internal class UpgradeCreateMissingLoeschweitergabeBinding : UpgradeFixItem
  {
    public UpgradeCreateMissingLoeschweitergabeBinding()
      : base(new Version(10, 1, 0), new Version(10, 1, 2))
    {
    }

    protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
    {
      foreach (PointStructureBase punktstrukturen in doc.AggregationStructureManager.Punktstrukturen)
      {
        // Only structures for which FindFrom, given the structure name and this binding type,
        // returns nothing get a new binding.
        if (punktstrukturen is PointStructure strukturen && doc.DataBindingManager.FindFrom(strukturen.Name, typeof (PointStructureDataSourceErzwungeneLoeschweitergabeBinding)).FirstOrDefault() == null)
        {
          PointStructureDataSourceErzwungeneLoeschweitergabeBinding loeschweitergabeBinding = new PointStructureDataSourceErzwungeneLoeschweitergabeBinding(doc, strukturen);
          // The document is set explicitly on the new binding before it is added.
          loeschweitergabeBinding.Document = doc;
          TraceHelper.Assert(strukturen.DataSource != null, false);
          // The binding is added only when the structure has a data source; the assertion above
          // reports the other case.
          if (strukturen.DataSource != null)
            doc.DataBindingManager.DataBindings.Add((IDataBinding) loeschweitergabeBinding);
        }
      }
    }
  }
}
