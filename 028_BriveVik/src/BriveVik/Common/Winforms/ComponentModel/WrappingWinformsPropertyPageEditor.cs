/*
 * Decides whether property pages are supported by deferring to the editor for an inner object that
 * a subclass derives from the single selected instance.
 */
using System.Linq;

namespace BriveVik.Common.Winforms.ComponentModel
{
  public abstract class WrappingWinformsPropertyPageEditor : WinformsPropertyPageEditor
  {
    protected abstract object GetInnerObjectFor(object obj);

    private object GetInnerObject(PropertyPageEditorArgs args)
    {
      // Zero or several selected instances give null, so multi-selection is never supported.
      var selectedInstance = args.Instances.Count() == 1 ? args.Instances.FirstOrDefault() : null;
      if (selectedInstance == null)
      {
        return null;
      }

      return GetInnerObjectFor(selectedInstance);
    }

    protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
    {
      var innerArgs = GetInnerObject(args);
      if (innerArgs == null)
      {
        return false;
      }

      var ppe = WinformsPropertyPageEditorHelper.GetWinformsPropertyPageEditor(innerArgs);
      if (ppe == null)
      {
        return false;
      }

      // The inner object becomes the sole instance, keeping the original service provider, so the
      // inner editor judges it alone.
      var newArgs = new PropertyPageEditorArgs(new[] { innerArgs }, args.ServiceProvider);
      return ppe.SupportsPropertyPages(newArgs);
    }
  }
}
