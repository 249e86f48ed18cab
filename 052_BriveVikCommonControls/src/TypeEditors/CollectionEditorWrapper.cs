/*
 * Adapts the framework's CollectionEditor to the LTTypeEditor base so it can be used where this
 * library expects its own editor type. A private subclass only re-exposes the protected
 * CollectionEditor members as public ones. The constructor creates one such editor for the
 * collection type, and the wrapper passes editing, edit style, painting and the protected helpers
 * on to it. Painting is the only member that converts data, turning BriveVik paint arguments into
 * System.Drawing ones.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors
{
  // http://stackoverflow.com/questions/9849251/open-collectioneditor-generic-programmatically-for-non-component-objects/28847484#28847484
  [BriveVik.Common.TypeEditors.BaseTypeEditorAttribute(typeof(System.ComponentModel.Design.CollectionEditor))]
  public class CollectionEditorWrapper : LTTypeEditor
  {
    #region MyCollectionEditor

    /// <summary>
    /// Needed only because these CollectionEditor members are protected. Each public member here
    /// just calls the base implementation.
    /// </summary>
    private class MyCollectionEditor : System.ComponentModel.Design.CollectionEditor
    {

      public MyCollectionEditor(Type t)
        : base(t)
      { }

      public string GetDisplayText(object value)
      {
        return base.GetDisplayText(value);
      }

      public Type[] CreateNewItemTypes()
      {
        return base.CreateNewItemTypes();
      }

      public object CreateInstance(Type itemType)
      {
        return base.CreateInstance(itemType);
      }

      public bool CanRemoveInstance(object value)
      {
        return base.CanRemoveInstance(value);
      }

      public void DestroyInstance(object instance)
      {
        base.DestroyInstance(instance);
      }

      public ITypeDescriptorContext Context
      {
        get
        {
          return base.Context;
        }
      }

      public object GetService(Type serviceType)
      {
        return base.GetService(serviceType);
      }
    }
    #endregion "MyCollectionEditor"

    /// <summary>
    /// Created once per wrapper for the constructor's collection type and used by every forwarded
    /// member.
    /// </summary>
    private MyCollectionEditor inner;

    // constructor
    public CollectionEditorWrapper(Type t)
    {
      inner = new MyCollectionEditor(t);
    }

    // UITypeEditor implementation
    public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      // The framework's UITypeEditorEditStyle result is cast by its numeric value to
      // LTTypeEditorEditStyle.
      return (LTTypeEditorEditStyle)inner.GetEditStyle(context);
    }

    public override void PaintValue(PaintValueEventArgs e)
    {
      // Converts the BriveVik paint arguments into GDI ones because the inner editor paints with
      // System.Drawing.
      var innerArgs = new System.Drawing.Design.PaintValueEventArgs(
        e.Context, e.Value, e.Graphics.ToGDI(), e.Bounds.ToGDI()
        );

      inner.PaintValue(innerArgs);
    }

    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
      return inner.GetPaintValueSupported(context);
    }

    public override bool IsDropDownResizable
    {
      get { return inner.IsDropDownResizable; }
    }

    /// <summary>
    /// The framework CollectionEditor handles the editing itself, using the context and service
    /// provider given here.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      return inner.EditValue(context, provider, value);
    }

    /// <summary>
    /// These protected members mirror the CollectionEditor hooks but only forward to the inner
    /// editor. The inner editor never calls back into the wrapper, so overriding them in a subclass
    /// does not change how the editor behaves.
    /// </summary>
    protected virtual string GetDisplayText(object value)
    {
      return inner.GetDisplayText(value);
    }
    protected virtual Type[] CreateNewItemTypes()
    {
      return inner.CreateNewItemTypes();
    }

    protected virtual object CreateInstance(Type itemType)     
    {
      return inner.CreateInstance(itemType);
    }

    protected virtual bool CanRemoveInstance(object value)
    {
      return inner.CanRemoveInstance(value);
    }

    protected virtual void DestroyInstance(object instance)
    {
      inner.DestroyInstance(instance);
    }

    /// <summary>
    /// Reads the inner editor's context, not a context passed to the wrapper's own methods.
    /// </summary>
    protected ITypeDescriptorContext Context
    {
      get
      {
        return ((ITypeDescriptorContext)((this.inner.Context)));
      }
    }

    protected object GetService(Type serviceType)
    {
      return ((object)(this.inner.GetService(serviceType)));
    }
  }
}
