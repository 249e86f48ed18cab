namespace BriveVik.Easymap.App.UIDescriptors
{
   [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
   [global::System.Diagnostics.DebuggerNonUserCode]
   internal class UIDescriptors_Resources
   {
      private static global::System.Resources.ResourceManager resourceMan;

      private static global::System.Globalization.CultureInfo resourceCulture;

      internal UIDescriptors_Resources()
      { }

      [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Resources.ResourceManager ResourceManager
      {
         get
         {
            if (resourceMan == null)
            {
               global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.UIDescriptors.UIDescriptors_Resources", typeof(UIDescriptors_Resources).Assembly);
               resourceMan = temp;
            }
            return resourceMan;
         }
      }

      [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Globalization.CultureInfo Culture
      {
         get
         {
            return resourceCulture;
         }
         set
         {
            resourceCulture = value;
         }
      }

      internal static string Basisdaten
      {
         get
         {
            return ResourceManager.GetString("Basisdaten", resourceCulture);
         }
      }

      internal static string CatAnalysen
      {
         get
         {
            return ResourceManager.GetString("CatAnalysen", resourceCulture);
         }
      }

      internal static string CatAnalysisTables
      {
         get
         {
            return ResourceManager.GetString("CatAnalysisTables", resourceCulture);
         }
      }

      internal static string CatExternalData
      {
         get
         {
            return ResourceManager.GetString("CatExternalData", resourceCulture);
         }
      }

      internal static string CatGeoStructures
      {
         get
         {
            return ResourceManager.GetString("CatGeoStructures", resourceCulture);
         }
      }

      internal static string CatGeoTables
      {
         get
         {
            return ResourceManager.GetString("CatGeoTables", resourceCulture);
         }
      }

      internal static string CatObjects
      {
         get
         {
            return ResourceManager.GetString("CatObjects", resourceCulture);
         }
      }

      internal static string CatOther
      {
         get
         {
            return ResourceManager.GetString("CatOther", resourceCulture);
         }
      }

      internal static string CatReports
      {
         get
         {
            return ResourceManager.GetString("CatReports", resourceCulture);
         }
      }

      internal static string CatSteuerungsfenster
      {
         get
         {
            return ResourceManager.GetString("CatSteuerungsfenster", resourceCulture);
         }
      }

      internal static string CatStrukturdaten
      {
         get
         {
            return ResourceManager.GetString("CatStrukturdaten", resourceCulture);
         }
      }

      internal static string CatView
      {
         get
         {
            return ResourceManager.GetString("CatView", resourceCulture);
         }
      }
   }
}
