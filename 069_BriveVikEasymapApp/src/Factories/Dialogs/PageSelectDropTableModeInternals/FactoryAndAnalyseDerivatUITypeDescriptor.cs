/*
 * Supplies caption, icon and category path for the entries produced by
 * AvailableFactoriesEnumerator when they appear in the dropdown. Analysis infos, custom stubs and
 * DefaultElementFactory instances each get their own branch, and an object matching several
 * branches receives the categories of each. Default factory captions are looked up in a static
 * list that InitFactoryList fills once, with ToString used before that. The method returns true
 * for any object, and leaves desc untouched when no branch matches.
 */
using BriveVik.Drawing;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Common.UIElements;
using BriveVik.Common.Graphics;
using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals
{
    /// <summary>
    /// Translate for the factory dropdown view
    /// </summary>
    internal class FactoryAndAnalyseDerivatUITypeDescriptor: UITypeDescriptor
    {
        #region Properties

        public static FactoryAndAnalyseDerivatUITypeDescriptor Instance { get; private set; } = new FactoryAndAnalyseDerivatUITypeDescriptor();

        /// <summary>
        /// Shared by every instance and document; an inner key serves as the caption for a factory
        /// of matching type.
        /// </summary>
        static Dictionary<string, Dictionary<string, ElementFactory>> FactoryList;

        /// <summary>
        /// Only the first call fills the list, so later calls with another document keep the list
        /// built for the first one.
        /// </summary>
        public static void InitFactoryList(EMDocument doc)
        {
            if (FactoryList != null)
            {
                return;
            }
            FactoryList = new Dictionary<string, Dictionary<string, ElementFactory>>();

            ToolBoxControlUI.FillFactoryList(FactoryList, doc);

        }

        #endregion

        #region Overides

        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
        {
            var fakeInfo = obj as AnalyseInfoOhneVerarbeitungstyp;
            if (fakeInfo != null)
            {
                // Tags are stripped from the caption. Categories are added in order, Analysen and
                // then the group name, forming the path under which the entry is shown.
                desc.Caption = HtmlDescriptionExtractor.PrepareHtmlDescriptionForTooltip(fakeInfo.Caption);
                desc.SetIconProvider(fakeInfo, imageSize);
                desc.Categories.Add(new TypeDescription(Factories_Resources.Cat_Analysen, null));
                if (fakeInfo.Gruppe != null)
                {
                    desc.Categories.Add(new TypeDescription(fakeInfo.Gruppe.Name, null));
                }
            }

            var fakeInfo2 = obj as ICustomFakeFactoryStub;
            if (fakeInfo2 != null)
            {
                desc.Caption = fakeInfo2.Caption;
                var iip = fakeInfo2 as IIconProvider;
                if (iip != null)
                {
                    desc.SetIconProvider(iip, imageSize);
                }
                // A stub with an empty or null category is filed under Sonstige.
                if (!string.IsNullOrEmpty(fakeInfo2.Category))
                {
                    desc.Categories.Add(new TypeDescription(fakeInfo2.Category, null));
                }
                else
                {
                    desc.Categories.Add(new TypeDescription(Factories_Resources.Cat_Sonstige, null));
                }
            }

            var fakeInfo3 = obj as DefaultElementFactory;
            if (fakeInfo3 != null)
            {
                desc.Caption = fakeInfo3.ToString();

                // The caption becomes the key of the last list entry whose factory has exactly the
                // same runtime type; a subclass does not match its base.
                if (FactoryList!=null)
                {
                    foreach (var kvp in FactoryList.Values)
                    {
                        foreach (var key in kvp.Keys)
                        {
                            if (kvp[key].GetType() == fakeInfo3.GetType())
                            {
                                desc.Caption = key;
                            }
                        }
                    }
                }
                var iip = fakeInfo3 as IIconProvider;
                if (iip != null)
                {
                    desc.SetIconProvider(iip, imageSize);
                }

                // Two categories are added: Sonstige Objekte first, then Einzeldiagramme for
                // diagram factories or Objekte for everything else.
                desc.Categories.Add(new TypeDescription(Factories_Resources.Cat_SonstigeObjekte, null));

                if (fakeInfo3 is PreselectedDiagramComponentFactory)
                {
                    desc.Categories.Add(new TypeDescription(Factories_Resources.Cat_Einzeldiagramme, null));
                }
                else
                {
                    desc.Categories.Add(new TypeDescription(Factories_Resources.Cat_Objekte, null));
                }
            }
            return true;
        }

        #endregion
    }
}
