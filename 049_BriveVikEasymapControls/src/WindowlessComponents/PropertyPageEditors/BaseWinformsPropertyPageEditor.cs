/*
 * Generic base for property page editors whose selection consists entirely of T. By default it
 * builds up to two SurrogateHolderPropertyGrid pages: Allgemein from CreatePageAllgemein, which
 * wraps windowless components in a GenericSurrogate, and Einstellungen from CreateSpecificPage.
 * CreateSpecificPage returns null here, so subclasses decide whether that page exists. The
 * protected helpers let subclasses inspect the selection through a single-object test, the first
 * matching T, and the host control of the first windowless component that has one.
 */
using System;
using BriveVik.Common;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Help;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Layout.Winforms.Styles.UI;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    public class BaseWinformsPropertyPageEditor<T> : BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor where T : class
    {
        override protected bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            return args.Instances.AllOfType<T>();
        }

        virtual protected object CreatePageAllgemein(T t)
        {
            // Returns null for a T that is not a WindowlessComponent; the caller then leaves it
            // off the Allgemein page.
            if (t is not WindowlessComponent wc) return null;
            return new GenericSurrogate(wc);
        }

        virtual protected object CreateSpecificPage(T t)
        {
            return null;
        }

        protected bool IsSingleSelection(PropertyPageEditorArgs args)
        {
            // True only for exactly one instance whose type MatchType accepts against T; zero or
            // several instances give false.
            return args.Instances.Count() == 1 && args.Instances.FirstOrDefault()!.GetType().MatchType(typeof(T));
        }
        protected T GetSingleSelectedObject(PropertyPageEditorArgs args)
        {
            // Does not check the count: with several instances it returns the first one cast to T,
            // which is null when that instance is not a T.
            return (args.Instances.FirstOrDefault() as T)!;
        }

        protected T GetFirstSelectedObject(PropertyPageEditorArgs args)
        {
            // Returns the first instance whose type MatchType accepts against T; returns null when
            // none does.
            return (args.Instances.FirstOrDefault(_i => _i.GetType().MatchType(typeof(T))) as T)!;
        }

        protected IWindowlessHost FindWindowlessHost(PropertyPageEditorArgs args)
        {
            // Takes the Control of the first WindowlessComponent whose Control is not null;
            // returns null when there is none.
            var host = args.Instances.Where(_i => _i is WindowlessComponent).Cast<WindowlessComponent>()
                .Select(_wc => _wc.Control)
                .Where(ConversionExtensions.IsNotNull)
                .FirstOrDefault();

            return host;
        }


        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            return CreatePagesAllgemeinUndSpezifisch(args);
        }

        /// <summary>
        /// The grids exist before the loop so the catch can dispose them. Each grid is kept only
        /// when it received at least one surrogate and is otherwise disposed, so an editor whose
        /// CreateSpecificPage returns null yields just the Allgemein grid.
        /// </summary>
        private CreatePropertyPagesResult CreatePagesAllgemeinUndSpezifisch(PropertyPageEditorArgs args)
        {
            var outGrids = new List<Control>();

            var gridAllgemein = new SurrogateHolderPropertyGrid(args.Instances);
            var gridSpezifisch = new SurrogateHolderPropertyGrid(args.Instances);

            var pagesAllgemein = new ArrayList();
            var pagesSpezifisch = new ArrayList();

            try
            {
                // Instances that are not T are skipped, so subclasses that widen
                // InternalSupportsPropertyPages still get pages only for their T instances.
                foreach (var t in args.Instances.OfType<T>())
                {
                    var page = CreatePageAllgemein(t);
                    if (page is not null)
                        pagesAllgemein.Add(page);

                    var page2 = CreateSpecificPage(t);
                    if (page2 != null)
                        pagesSpezifisch.Add(page2);
                }

                if (pagesAllgemein.Count > 0)
                {
                    gridAllgemein.SelectedObjects = pagesAllgemein.ToArray();
                    gridAllgemein.Name = WindowlessComponents_Resources.Allgemein;
                    gridAllgemein.Size = new System.Drawing.Size(200, 400);
                    outGrids.Add(gridAllgemein);
                }
                else
                {
                    gridAllgemein.Dispose();
                    gridAllgemein = null;
                }

                if (pagesSpezifisch.Count > 0)
                {
                    gridSpezifisch.SelectedObjects = pagesSpezifisch.ToArray();
                    gridSpezifisch.Name = WindowlessComponents_Resources.Einstellungen;
                    gridSpezifisch.Size = new System.Drawing.Size(200, 400);
                    outGrids.Add(gridSpezifisch);
                }
                else
                {
                    gridSpezifisch.Dispose();
                    gridSpezifisch = null;
                }
            }
            catch
            {
                // A grid that was already disposed and set to null in the try block is not
                // disposed a second time.
                if (gridAllgemein != null) gridAllgemein.Dispose();
                if (gridSpezifisch != null) gridSpezifisch.Dispose();
                throw;
            }


            return new CreatePropertyPagesResult(outGrids.ToArray(), true);
        }
    }
}
