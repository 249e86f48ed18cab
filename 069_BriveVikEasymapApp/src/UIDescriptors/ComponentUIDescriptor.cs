/*
 * Builds the UI type description (text, icons, categories) for an Easymap object by trying
 * specialised descriptors in turn, then making sure the description carries a category.
 * GetTypeDescription runs InternalGetComponentDescription, which tries windowless components, then
 * analyses, then data sources and views, and finally falls back to UITypeDescriptor.Default; the
 * first helper that returns true wins. An analysis is described through its AnalyseLayer by going
 * through that chain again. Only the data source path reports a category as already applied;
 * otherwise ApplyEMCategory adds one chosen from the type of the original object.
 */
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using System.Runtime.CompilerServices;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using WF = System.Windows.Forms;

namespace BriveVik.Easymap.App.UIDescriptors {
    /// <summary>
    ///     Item descriptor für Easymap Komponenten
    /// </summary>
    public class ComponentUIDescriptor : UITypeDescriptor {
        /// <summary>
        /// Private so that the shared Default instance is the only one; the class has no fields, so
        /// one instance serves every caller.
        /// </summary>
        private ComponentUIDescriptor() {
        }

        ///// <summary>
        ///// returns a type description for an object
        ///// </summary>
        ///// <param name="desc">the type description data is returned here</param>
        ///// <param name="obj">the item that should be described</param>
        ///// <param name="context">the context in which the item is to be displayed</param>
        ///// <param name="imageSize">preferred size of images contained in type description</param>
        ///// <param name="noImage">true if no images are needed</param>
        ///// <returns>true if description is availabel, false else</returns>
        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage) {
            // Set to true by the chain only when the data source or view path ran, because the
            // table descriptor supplies its own category; a failed description returns false
            // before any category is added.
            bool categoryApplied;
            //description for component types
            if (!InternalGetComponentDescription(desc, obj, context, imageSize, noImage, out categoryApplied)) return false;

            if (!categoryApplied) { //falls noch keine Category geasigned wurde
                ApplyEMCategory(desc, obj, context, imageSize);
            }
            return true;
        }

        /// <summary>
        /// Picks one category by testing obj against the types in this order, and the first match
        /// wins, so an object that is both a WindowlessComponent and a WF.Control gets the objects
        /// category. Windowless components and analyses are inserted at the front of the category
        /// list, the others are appended at the end, and every branch sets SkipCategoriesHint to 1.
        /// </summary>
        private void ApplyEMCategory(TypeDescription desc, object obj, object context, Size imageSize) {
            if (obj is WindowlessComponent) {
                desc.Categories.Insert(0, new TypeDescription(UIDescriptors_Resources.CatObjects, desc.IconProvider, imageSize));
                desc.SkipCategoriesHint = 1;
            }
            else if (obj is IAnalysis) {
                desc.Categories.Insert(0, new TypeDescription(UIDescriptors_Resources.CatAnalysen, desc.IconProvider, desc.PreferredImageSize));
                desc.SkipCategoriesHint = 1;
            }
            else if (obj is IGeographicStructure) {
                desc.Categories.Add(new TypeDescription(UIDescriptors_Resources.CatGeoStructures, desc.IconProvider, desc.PreferredImageSize));
                desc.SkipCategoriesHint = 1;
            }
            else if (obj is IReport) {
                desc.Categories.Add(new TypeDescription(UIDescriptors_Resources.CatReports, desc.IconProvider, desc.PreferredImageSize));
                desc.SkipCategoriesHint = 1;
            }
            else if (obj is WF.Control) {
                desc.Categories.Add(new TypeDescription(UIDescriptors_Resources.CatSteuerungsfenster, desc.IconProvider, desc.PreferredImageSize));
                desc.SkipCategoriesHint = 1;
            }
            else {
                desc.Categories.Add(new TypeDescription(UIDescriptors_Resources.CatOther, desc.IconProvider, desc.PreferredImageSize));
                desc.SkipCategoriesHint = 1;
            }

        }


        /// <summary>
        /// Each helper resets appliedCategory itself, so a helper that declines leaves it false for
        /// the next one; the default fallback never sets it, so ApplyEMCategory then runs.
        /// </summary>
        private bool InternalGetComponentDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage, out bool appliedCategory) {
            appliedCategory = false;
            if (GetWindowlessComponentDescription(desc, obj, context, imageSize, noImage, out appliedCategory)) return true;
            if (GetAnalysisComponentDescription(desc, obj, context, imageSize, noImage, out appliedCategory)) return true;
            if (GetDataSourceDescription(desc, obj, context, imageSize, noImage, out appliedCategory)) return true;
            return UITypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
        }

        private bool GetWindowlessComponentDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage, out bool appliedCategory) {
            appliedCategory = false;
            if (!(obj is WindowlessComponent)) return false;
            return WindowlessComponentTypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
        }

        private bool GetAnalysisComponentDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage, out bool appliedCategory) {
            appliedCategory = false;
            BriveVik.Maps.Analysis.Analysis aly = obj as BriveVik.Maps.Analysis.Analysis;
            if (aly == null || aly.AnalyseLayer == null) return false;
            // Recursion describes the layer as if it had been passed in directly, including its
            // own data source handling and appliedCategory, while ApplyEMCategory still inspects
            // the original analysis object.
            return InternalGetComponentDescription(desc, aly.AnalyseLayer, context, imageSize, noImage, out appliedCategory);
        }

        private bool GetDataSourceDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage, out bool appliedCategory) {
            appliedCategory = false;
            // Views are handed to the table descriptor just like data sources, and both count as
            // already categorised.
            if (!(obj is BriveVik.Data.Common.IDataSource) && !(obj is BriveVik.Data.Common.Views.IView)) return false;
            appliedCategory = true;
            return TableUIDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
        }

        /// <summary>
        /// Defines default Easymap component descriptor
        /// </summary>
        public static readonly UITypeDescriptor Default = new ComponentUIDescriptor();
    }
}
