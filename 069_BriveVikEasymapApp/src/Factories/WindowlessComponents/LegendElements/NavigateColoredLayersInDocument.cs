/*
 * Wraps a document's object lookup so that only geographic layers whose logical layer is an
 * IColoredLayer can be found. AreaLegendFactory uses it to fill its layer selector.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
  public class NavigateColoredLayersInDocument : IObjectNavigator
  {
    private EMDocument doc = null;

    public NavigateColoredLayersInDocument(EMDocument doc)
    {
      this.doc = doc;
    }
    #region IObjectNavigator Members

    public ILTComponent FindNamedObject(string name)
    {
      ILTComponent ret = this.doc.FindNamedObject(name);

      // A missing name, or any other kind of object, comes back as null.
      if(!(ret is GeographicLayer) || !((ret as GeographicLayer).LogicalLayer is IColoredLayer)) return null;

      return ret;

    }

    public List<ILTComponent> FindTypedObject(Type t, bool bListDeleted)
    {
      // The document's result is filtered into a new list. For example, three layers of which one
      // is colored yield a list of one.
      List<ILTComponent> ret = this.doc.FindTypedObject(t, bListDeleted);

      List<ILTComponent> ReturnWith = new List<ILTComponent>();

      foreach(var component in ret)
      {
        if(component is GeographicLayer && (component as GeographicLayer).LogicalLayer is IColoredLayer)
        {
          ReturnWith.Add(component);
        }
      }

      return ReturnWith;
    }

    #endregion
  }
}
