/*
 * RTF text editor whose text field is a ScriptingRTFTextfield, bound to a scripting context
 * provider read from the edited object.
 */
namespace BriveVik.Data.Common.Winforms.TypeEditors {
  using BriveVik.Common.Controls.TypeEditors;
  using BriveVik.Common.Controls.TypeEditors.Controls;
  using BriveVik.Common.Logging;
  using Data.Common.Scripting.UI;
  using System.ComponentModel;
  using System.Linq;
  using System.Reflection;
  using System.Windows.Forms;


  public class ScriptingRTFTextEditor : RTFTextEditor {
    public ScriptingRTFTextEditor()
      : base() {
      }

    protected override RTFTextfield CreateRTFTextfield(ITypeDescriptorContext context) {
      var textfield = new ScriptingRTFTextfield();
      // The property's ScriptingContextProviderPropertyAttribute names a property, public or not,
      // on the edited instance. If that property is missing, or its value is not an
      // IScriptingContextProvider, the field has no provider.
      var attr = context.PropertyDescriptor.Attributes.OfType<ScriptingContextProviderPropertyAttribute>().FirstOrDefault();
      if(attr != null) {
        var prop = context.Instance.GetType().GetProperty(attr.ProviderPropertyName,
          BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
        if(prop != null)
          textfield.ScriptingContextProvider = prop.GetValue(context.Instance, null) as Data.Common.Scripting.IScriptingContextProvider;
        }
      return textfield;
      }
    }
  }
