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
      }

    public static void Initialize() {
      }
    }
  }
