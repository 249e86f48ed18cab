/*
 * Adapts the edit-only collection editor for layer settings. It sets a German list header and
 * title, shows the property grid grouped by category, and widens the dialog by half.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers.MELRANIA.Physical;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
  internal class MelraniaLayerPropertiesEditor : EditOnlyCollectionEditor
  {
    public MelraniaLayerPropertiesEditor(Type t)
      : base(t)
    {
    }

    protected override string GetListHeaderText()
    {
      return "Ebenen:";
    }

    protected override string GetTitle()
    {
      return "Ebeneneinstellungen";
    }

    protected override void InitPropertyGrid(PropertyGrid propertyGrid)
    {
      base.InitPropertyGrid(propertyGrid);
      // Set after the base initialization, so this sort order is the one that applies.
      propertyGrid.PropertySort = PropertySort.Categorized;
    }

    protected override CollectionForm CreateCollectionForm()
    {
      CollectionForm form = base.CreateCollectionForm();
      // Integer arithmetic: a width of 400 becomes 600, and an odd width rounds down, so 401 gives
      // 601.
      form.Width = form.Width * 3 / 2;
      return form;
    }
  }
}
