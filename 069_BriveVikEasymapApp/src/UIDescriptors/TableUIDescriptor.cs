/*
 * Fills a TypeDescription with a name, caption, icon and category path for the many kinds of
 * objects that can stand for a table. These are structural, external and view data sources,
 * analysis and geographic layers, dynamic geographic structures, logical layer wrappers,
 * windowless components, columns and other LT components. GetTypeDescription unwraps a
 * GridViewDataSource and then asks a fixed chain of handlers; the first handler to return true
 * wins, and false means none applied. The analysis and geographic handlers build on the
 * windowless-component handler, which turns the parent chain into categories, and then replace its
 * first category. Table icons are rendered on demand from three XAML resources through
 * XamlImageCache.
 */
namespace BriveVik.Easymap.App.UIDescriptors
{
   using BriveVik.Common.UIElements;
   using BriveVik.Common.Graphics;
   using BriveVik.Drawing;
   using System;
   using BriveVik.Data.Common.Views;
   using BriveVik.Common.ComponentModel;
   using BriveVik.Easymap.App.DataManager;
   using BriveVik.WindowlessComponents;
   using BriveVik.Maps.Analysis;
   using BriveVik.WindowlessComponents.Special.Predefined;
   using BriveVik.Maps.Aggregation;
   using BriveVik.Data.Common.Specialized;
   using BriveVik.Maps.Aggregation.Physical;
   using BriveVik.Maps.Providers.Components;
   using BriveVik.Maps.Aggregation.AggregateData;
   using BriveVik.Data.Common;
   using BriveVik.Maps.Analysis.Layers;
   using BriveVik.Common.Logging;
   using TraceHelper = BriveVik.Common.Logging.TraceHelper;

   public class TableUIDescriptor : UITypeDescriptor
   {
      /// <summary>
      /// Shared instance; the private constructor leaves it as the only one.
      /// </summary>
      public static readonly UITypeDescriptor Default = new TableUIDescriptor();
      /// <summary>
      /// XAML icon sources for structural tables, analysis results and geographic tables; each is
      /// handed to XamlImageCache together with a fixed key string.
      /// </summary>
      private static readonly string Tabelle_Orange_Xaml = Table_Resources.Tabelle_Strukturdaten_Xaml;
      private static readonly string Tabelle_Gelb_Xaml = Table_Resources.Tabelle_Analyseergebnis_Xaml;
      private static readonly string Tabelle_Gruen_Xaml = Table_Resources.Tabelle_Geografiedaten_Xaml;

      private TableUIDescriptor()
      { }

      /// <summary>
      /// Handler order settles overlaps: an object that describes itself beats every built-in rule,
      /// and the general windowless, column and LT component handlers come last so specific kinds
      /// get their own icon and category first. Each handler unwraps wrappers only in its own copy
      /// of obj, so later handlers still see the object as it stands after the GridViewDataSource
      /// step.
      /// </summary>
      public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         // A grid view is described by the source it wraps.
         if (obj is GridViewDataSource)
         {
            obj = ((GridViewDataSource)obj).InnerDataSource;
         }

         if (GetUITypeDescriptiorDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         if (GetStructuralDataSourceDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         if (GetEMDataSourceDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         if (GetEMDependendDataSourceDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         if (GetEMViewDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         if (GetAnalysisDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         if (GetLayerDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         if (GetDynamicGeographicStructureDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }
         if (GetLogLayerWrapperDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         if (GetWindowlessComponentDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         if (GetColumnsDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         if (GetLTComponentDescription(desc, obj, context, imageSize, noImage))
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Lets an object that implements IUITypeDescriptor describe itself; if it reports false, the
      /// chain moves on.
      /// </summary>
      private bool GetUITypeDescriptiorDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         IUITypeDescriptor uid = obj as IUITypeDescriptor;
         if (uid == null)
         {
            return false;
         }

         if (uid.GetTypeDescription(desc, context, imageSize, noImage))
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// An IAggregationStructuralDataSource that reaches this handler is cast to DataSource, so it
      /// must derive from it or the cast throws. The icon is built lazily: the lambda renders the
      /// structural XAML at whatever size and background color each icon request asks for.
      /// </summary>
      private bool GetStructuralDataSourceDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         if (!(obj is IAggregationStructuralDataSource))
         {
            return false;
         }

         var sds = (DataSource)obj;
         desc.Name = sds.Name;
         desc.Caption = sds.Caption;

         if (!noImage)
         {
            desc.SetIconProvider(new StaticImageIconProvider((args) => XamlImageCache.Instance.GetBitmap("Tabelle_Strukturdaten_Xaml", Tabelle_Orange_Xaml, args.Size, args.BackColor)), imageSize);
         }

         // Adds a single structural-data category with no parent chain, unlike the layer handlers.
         desc.Categories.Add(new TypeDescription(UIDescriptors_Resources.CatStrukturdaten, desc.IconProvider, desc.PreferredImageSize));
         desc.SkipCategoriesHint = 1;

         return true;
      }

      /// <summary>
      /// An external data source is passed as its own icon provider and is filed under the
      /// external-data category.
      /// </summary>
      private bool GetEMDataSourceDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         if (!(obj is EMDataSource))
         {
            return false;
         }

         var iwd = (EMDataSource)obj;
         desc.Name = iwd.Name;
         desc.Caption = iwd.Caption;

         if (!noImage)
         {
            desc.SetIconProvider(iwd, imageSize);
         }

         desc.Categories.Add(new TypeDescription(UIDescriptors_Resources.CatExternalData, desc.IconProvider, imageSize));
         desc.SkipCategoriesHint = 1;

         return true;
      }

      /// <summary>
      /// Never returns true: a dependent source that is not structural triggers TraceHelper.Assert,
      /// and the chain goes on to the later handlers.
      /// </summary>
      private bool GetEMDependendDataSourceDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         if (!(obj is EMDependentDataSource))
         {
            return false;
         }

         if (obj is IAggregationStructuralDataSource)
         {
            return false;
         }

         TraceHelper.Assert();

         return false;
      }

      /// <summary>
      /// A ViewDataSource is described by its EMView, which also serves as the icon provider.
      /// </summary>
      private bool GetEMViewDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         if (obj is ViewDataSource)
         {
            obj = ((ViewDataSource)obj).View;
         }

         if (!(obj is EMView))
         {
            return false;
         }

         EMView view = (EMView)obj;
         desc.Name = view.Name;
         desc.Caption = view.Caption;

         if (!noImage)
         {
            desc.SetIconProvider(view, imageSize);
         }

         desc.Categories.Add(new TypeDescription(UIDescriptors_Resources.CatView, desc.IconProvider, imageSize));
         desc.SkipCategoriesHint = 1;

         return true;
      }

      /// <summary>
      /// An Analysis is described through its analysis layer, and the windowless handler fills the
      /// name, caption and category list first.
      /// </summary>
      private bool GetAnalysisDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         if (obj is Analysis)
         {
            obj = ((Analysis)obj).AnalyseLayer;
         }

         if (!(obj is IAnalysisLayer))
         {
            return false;
         }

         GetWindowlessComponentDescription(desc, obj, context, imageSize, noImage);

         if (!noImage)
         {
            desc.SetIconProvider(new StaticImageIconProvider((args) => XamlImageCache.Instance.GetBitmap("Tabelle_Analyseergebnis_Xaml", Tabelle_Gelb_Xaml, args.Size, args.BackColor)), imageSize);
         }

         // Swaps the leading Other entry for the analysis-tables category and keeps the parent
         // chain, so a layer under group G turns [Other, G] into [AnalysisTables, G]; this needs
         // the windowless handler to have added at least one category.
         desc.Categories.RemoveAt(0);
         desc.Categories.Insert(0, new TypeDescription(UIDescriptors_Resources.CatAnalysisTables, desc.IconProvider, desc.PreferredImageSize));
         desc.SkipCategoriesHint = 1;

         return true;
      }

      /// <summary>
      /// A GeographicLayerDataSource is first unwrapped to its layer and a CompoundLayer to its
      /// main child, so a source wrapping a compound resolves through both steps. The main child's
      /// parent is that compound, so the windowless handler gives it the compound's caption.
      /// </summary>
      private bool GetLayerDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         if (obj is GeographicLayerDataSource)
         {
            obj = ((GeographicLayerDataSource)obj).GeographicLayer;
         }

         if (obj is CompoundLayer)
         {
            obj = ((CompoundLayer)obj).MainChild;
         }

         if (!(obj is GeographicLayer))
         {
            return false;
         }

         GetWindowlessComponentDescription(desc, obj, context, imageSize, noImage);

         if (!noImage)
         {
            desc.SetIconProvider(new StaticImageIconProvider((args) => XamlImageCache.Instance.GetBitmap("Tabelle_Geografiedaten_Xaml", Tabelle_Gruen_Xaml, args.Size, args.BackColor)), imageSize);
         }

         // Same swap as in the analysis handler, with the geographic-tables category at the front.
         desc.Categories.RemoveAt(0);
         desc.Categories.Insert(0, new TypeDescription(UIDescriptors_Resources.CatGeoTables, desc.IconProvider, desc.PreferredImageSize));
         desc.SkipCategoriesHint = 1;

         return true;
      }

      /// <summary>
      /// Name and caption come from the component, and the categories describe where it sits in the
      /// component tree.
      /// </summary>
      private bool GetWindowlessComponentDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         if (!(obj is WindowlessComponent))
         {
            return false;
         }

         WindowlessComponent wc = (WindowlessComponent)obj;
         desc.Name = wc.Name;
         desc.Caption = wc.Caption;
         WindowlessComponent parent = wc.Parent;
         // Walks up Parent until null or a WindowlessRoot, which is never included. Each parent
         // goes in at index 0, so the outermost comes first: for root > A > B > component the list
         // ends as [Other, A, B].
         while (parent != null && !(parent is WindowlessRoot))
         {
            // When the described component sits at the compound's main-child index, the compound
            // is not a category of its own. Its caption replaces the component's caption and the
            // walk skips to the compound's parent. The index lookup always uses the described
            // component itself, not the current parent.
            if (parent is CompoundLayer)
            {
               CompoundLayer cl = (CompoundLayer)parent;
               if (cl.Childs.IndexOf(wc) == cl.MainChildIndex)
               {
                  desc.Caption = ((CompoundLayer)parent).Caption;
                  parent = parent.Parent;

                  continue;
               }
            }

            TypeDescription item = new TypeDescription();
            item.Name = parent.Name;
            item.Caption = parent.Caption;
            if (!noImage)
            {
               item.SetIconProvider(parent as IIconProvider, imageSize);
            }
            desc.Categories.Insert(0, item);
            parent = parent.Parent;
         }

         if (!noImage)
         {
            desc.SetIconProvider(wc as IIconProvider, imageSize);
         }

         // The generic Other category goes in front of the chain; handlers that know a better
         // category replace this first entry.
         desc.Categories.Insert(0, new TypeDescription(UIDescriptors_Resources.CatOther, desc.IconProvider, imageSize));
         desc.SkipCategoriesHint = 1;

         return true;
      }

      /// <summary>
      /// A column property descriptor is reduced to its column, and the column is described only if
      /// it is an LT component. Otherwise this returns false and the chain continues with the
      /// original object.
      /// </summary>
      private bool GetColumnsDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         ColumnPropertyDescriptor cpd = obj as ColumnPropertyDescriptor;
         if (cpd != null)
         {
            obj = cpd.Column;
         }

         Column c = obj as Column;
         if (c == null)
         {
            return false;
         }

         if (GetLTComponentDescription(desc, c, context, imageSize, noImage))
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Sets caption and name, and sets an icon only when the component is also an icon provider;
      /// it adds no categories. As the last handler, it takes any LT component that nothing earlier
      /// claimed.
      /// </summary>
      private bool GetLTComponentDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         ILTComponent ltc = obj as ILTComponent;
         if (ltc != null)
         {
            desc.Caption = ltc.Caption;
            desc.Name = ltc.Name;

            if (!noImage)
            {
               IIconProvider iip = ltc as IIconProvider;
               if (iip != null)
               {
                  desc.SetIconProvider(iip, imageSize);
               }
            }

            return true;
         }

         return false;
      }

      /// <summary>
      /// Starts from the description made by UITypeDescriptor.Default and ignores its return value,
      /// then forces the structural icon.
      /// </summary>
      private bool GetDynamicGeographicStructureDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         IDynamicGeographicStructure igs = obj as IDynamicGeographicStructure;
         if (igs == null)
         {
            return false;
         }

         UITypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
         if (!noImage)
         {
            desc.SetIconProvider(new StaticImageIconProvider((args) => XamlImageCache.Instance.GetBitmap("Tabelle_Strukturdaten_Xaml", Tabelle_Orange_Xaml, args.Size, args.BackColor)), imageSize);
         }

         // For an LT component the caption becomes its own caption, a dash and the Basisdaten
         // text, so caption X becomes "X - " followed by that text.
         if (obj is ILTComponent)
         {
            desc.Caption = $"{((ILTComponent)igs).Caption} - {UIDescriptors_Resources.Basisdaten}";
         }

         // Appends the structural category after any categories the base description added.
         desc.Categories.Add(new TypeDescription(UIDescriptors_Resources.CatStrukturdaten, desc.IconProvider, desc.PreferredImageSize));
         desc.SkipCategoriesHint = 1;

         return true;
      }

      /// <summary>
      /// Handled like a dynamic geographic structure, with the same icon and caption suffix.
      /// </summary>
      private bool GetLogLayerWrapperDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
      {
         if (!(obj is LogicalLayerComponentWrapper))
         {
            return false;
         }

         UITypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
         if (!noImage)
         {
            desc.SetIconProvider(new StaticImageIconProvider((args) => XamlImageCache.Instance.GetBitmap("Tabelle_Strukturdaten_Xaml", Tabelle_Orange_Xaml, args.Size, args.BackColor)), imageSize);
         }

         if (obj is ILTComponent)
         {
            desc.Caption = $"{((ILTComponent)obj).Caption} - {UIDescriptors_Resources.Basisdaten}";
         }

         // Unlike the dynamic-structure handler, this puts the structural category at the front of
         // the list instead of appending it.
         desc.Categories.Insert(0, new TypeDescription(UIDescriptors_Resources.CatStrukturdaten, desc.IconProvider, desc.PreferredImageSize));
         desc.SkipCategoriesHint = 1;

         return true;
      }
   }
}
