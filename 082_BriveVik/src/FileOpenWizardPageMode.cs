namespace BriveVik
{
  namespace Printing
  {
    namespace UI
    {
      /// <summary>
      /// What the file page of the wizard is for; Open is the default set by FileOpenWizardPage.Init.
      /// </summary>
      public enum FileOpenWizardPageMode
      {
        Open
      }
    }
  }
}
