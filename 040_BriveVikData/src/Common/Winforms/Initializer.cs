namespace BriveVik.Data.Common.Winforms {
  using System.Reflection;
  using BriveVik.Common.TypeEditors;
  using Data.Common.Winforms;

  public class Initializer {
    /// <summary>
    /// Registering happens once, when the type is first used; Initialize is empty and only exists
    /// to trigger this.
    /// </summary>
    static Initializer() {
        TypeEditorImplementations.RegisterAssembly(System.Reflection.Assembly.GetExecutingAssembly(), true);
        // The data assembly's Like() matches through this assembly's VB Like operator.
        BriveVik.Data.Common.Properties.AssemblyProperties.LikeImplementation = new Scripting.LikeImplementation();
        // Format settings show their settings pages through the Windows Forms provider.
        BriveVik.Data.Common.Properties.AssemblyProperties.DefaultFormatSettingsProvider = new WinformsFormatSettingsProvider();
      }

    public static void Initialize() {
      }
    }
  }
