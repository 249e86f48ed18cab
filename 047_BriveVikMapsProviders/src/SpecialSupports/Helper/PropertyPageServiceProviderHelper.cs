/*
 * Passes the service provider of every given object that implements IServiceProviderSite to a
 * callback. The two public wrappers feed it either a sequence of controls or the property owners
 * that PropertyHelper.GetPropertyOwners returns for one object.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Maps.Providers.SpecialSupports.Helper {
  public static class PropertyPageServiceProviderHelper {
    public static void SetServiceProvider(IEnumerable<object> objects, Action<IServiceProvider> verifyAction) {
      // A null callback returns before the sequence is enumerated.
      if (verifyAction == null) {
        return;
      }

      foreach (var obj in objects) {
        // Objects without the interface are skipped silently.
        if (obj is IServiceProviderSite site) {
          verifyAction(site.ServiceProvider);
        }
      }
    }

    public static void VerifyServicesAvaialble(IEnumerable<Control> controls, Action<IServiceProvider> verifyAction) {
      SetServiceProvider(controls.Cast<object>(), verifyAction);
    }
    public static void VerifyServicesForPropertyProviders(object obj, Action<IServiceProvider> verifyAction) {
      SetServiceProvider(PropertyHelper.GetPropertyOwners(obj), verifyAction);
    }

  }
}
