/*
 * Lets a predefined command act as its own icon source. GetIcon wraps InternalGetIconImage, which
 * asks subclasses for XAML content and renders it through XamlImageCache at the requested size and
 * back color, using a key computed from that content and cached on the instance. Without XAML, the
 * request goes to another assigned icon provider. GetStaticImage builds a temporary instance of a
 * command type only to read its icon.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.Commands
{
  public class EMPredefinedCommand : PredefinedCommand, IIconProvider
  {
    private string _XamlImageKey;

    public EMPredefinedCommand(string Text) : this((IContainer) null, Text)
    {
    }

    public EMPredefinedCommand(IContainer c, string Text) : base((string) null, Text)
    {
      if (c != null)
        c.Add((IComponent) this);
      ShouldSerializeProperties = false;
      // The command starts as its own icon provider; InternalGetIconImage only delegates when a
      // different provider has been assigned, so it never calls back into itself.
      IconProvider = (IIconProvider) this;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IIconProvider IconProvider { get; set; }

    public IImage GetIcon(IconProviderArgs args)
    {
      try
      {
        return this.InternalGetIconImage(args);
      }
      catch (Exception ex)
      {
        // In design mode a failure just yields no icon; at run time it is traced and reported
        // first.
        if (this.DesignMode)
          return (IImage) null;
        TraceHelper.TraceAndReportError(ex);
        return (IImage) null;
      }
    }

    protected virtual string GetXamlImageContent()
    {
      return (string) null;
    }

    protected virtual string GetXamlImageKey()
    {
      // The key is computed once and reused until ResetXamlImageKey clears it.
      if (string.IsNullOrEmpty(this._XamlImageKey))
        this._XamlImageKey = XamlImageCache.GetXamlImageKey(this.GetXamlImageContent());
      return this._XamlImageKey;
    }

    protected void ResetXamlImageKey()
    {
      this._XamlImageKey = (string) null;
    }

    protected virtual IImage InternalGetIconImage(IconProviderArgs args)
    {
      string xamlImageKey = this.GetXamlImageKey();
      string xamlImageContent = this.GetXamlImageContent();
      if (xamlImageContent == null)
        return this.IconProvider != null && !object.ReferenceEquals((object) this.IconProvider, (object) this) ? this.IconProvider.GetIcon(args) : (IImage) null;
      return (IImage) XamlImageCache.Instance.GetBitmap(xamlImageKey, xamlImageContent, args.Size, args.BackColor);
    }

    public static IImage GetStaticImage(Type t, IconProviderArgs args)
    {
      try
      {
        // Needs a parameterless constructor; a type that is not an EMPredefinedCommand throws,
        // which the catch turns into a null result.
        EMPredefinedCommand instance = Activator.CreateInstance(t) as EMPredefinedCommand;
        if (instance == null)
          throw new ArgumentException(string.Format("GetStaticImage kann für den Command vom Typ {0} nicht verwendet werden.", (object) t));
        IImage icon = instance.GetIcon(args);
        ((Component) instance).Dispose();
        return icon;
      }
      catch (Exception ex)
      {
        TraceHelper.TraceAndReportError(ex);
        return (IImage) null;
      }
    }
  }
}
