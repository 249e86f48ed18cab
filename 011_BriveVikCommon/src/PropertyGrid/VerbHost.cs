/*
 * Acts as its own component, site, service provider and menu command service, so anything that
 * asks its site for IMenuCommandService gets this object and the verbs collected in it. Only verbs
 * are stored; the command methods do nothing or return null or false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace BriveVik.Common.PropertyGrid
{
  public class VerbHost
    : IComponent, IDisposable, ISite, IServiceProvider, IMenuCommandService
  {
    private DummyExtenderService m_des = new DummyExtenderService();
    private DesignerVerbCollection m_dvc = new DesignerVerbCollection();

    public VerbHost()
    {

    }

    #region Klasse Dummy Extender Service

    private class DummyExtenderService
      : IExtenderListService
    {
      #region IExtenderListService Members

      public IExtenderProvider[] GetExtenderProviders()
      {
        return new IExtenderProvider[0];
      }

      #endregion
    }
    #endregion

    #region IComponent Members

    public event EventHandler Disposed;

    public ISite Site
    {
      // The component is its own site; assigning a site is ignored.
      get { return this; }
      set { }
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
    }

    #endregion

    #region ISite Members

    public IComponent Component
    {
      get { return this; }
    }

    public IContainer Container
    {
      get { return null; }
    }

    public bool DesignMode
    {
      get { return true; }
    }

    public string Name
    {
      get { return "Dummy"; }
      // The name is fixed; setting it throws.
      set { throw new Exception("The method or operation is not implemented."); }
    }

    #endregion

    #region IServiceProvider Members

    protected virtual object InternalGetService(Type serviceType)
    {
      // The empty extender list service means no extender provider adds properties; subclasses may
      // override this to offer more services, and any other type yields null.
      if (serviceType == typeof(IExtenderListService))
        return m_des;
      else if (serviceType == typeof(IMenuCommandService))
        return this;
      else
        return null;
    }

    public object GetService(Type serviceType)
    {
      return InternalGetService(serviceType);
    }

    #endregion


    #region IMenuCommandService Members

    public void ClearVerbs()
    {
      m_dvc.Clear();
    }

    public void AddCommand(MenuCommand command)
    {
    }

    public void AddVerb(DesignerVerb verb)
    {
      // A verb that is already present by Equals is skipped, so adding the same verb twice keeps
      // one entry.
      if (!m_dvc.Contains(verb))
        m_dvc.Add(verb);
    }

    public MenuCommand FindCommand(CommandID commandID)
    {
      return null;
    }

    public bool GlobalInvoke(CommandID commandID)
    {
      return false;
    }

    public void RemoveCommand(MenuCommand command)
    {
    }

    public void RemoveVerb(DesignerVerb verb)
    {
      // Removing a verb that is not in the collection throws ArgumentException from the underlying
      // CollectionBase.
      m_dvc.Remove(verb);
    }

    public void ShowContextMenu(CommandID menuID, int x, int y)
    {
    }

    public DesignerVerbCollection Verbs
    {
      // Returns the live collection, so changes made through it affect this host directly.
      get { return m_dvc; }
    }
    #endregion
  }
}
