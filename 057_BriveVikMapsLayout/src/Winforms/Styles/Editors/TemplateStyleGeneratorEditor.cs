/*
 * Supplies the property page that edits a TemplateStyleGenerator's style templates through a
 * StylesEditor control. When pages are requested, it takes the first selected instance and loads
 * that instance's templates, filtered by StyleFilter, into a new StylesEditor. It then turns on
 * create, delete, duplicate and reorder, and wires the editor's events to a ChangeListener. The
 * listener writes the whole edited list back to the instance after each change and asks the
 * instance to build new styles of the filtered type. It holds the instance only weakly, so once
 * the instance is collected its handlers do nothing.
 */
namespace BriveVik.Maps.Layout.Winforms.Styles.Editors
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Common;
    using Common.ComponentModel;
    using Common.Logging;
    using Common.Winforms;
    using Common.Winforms.ComponentModel;
    using Type = System.Type;

    using BriveVik.Maps.Layout.Styles;
    using BriveVik.Maps.Layout.Styles.StyleSet;
    using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
    using BriveVik.Maps.Layout.Styles.UI;

    [EditorFor(typeof(TemplateStyleGenerator), typeof(WinformsPropertyPageEditor))]
    public class TemplateStyleGeneratorEditor : WinformsPropertyPageEditor, IStyleFilterProperty
    {
        /// <summary>
        /// A class to forward changes from the StylesEditor to the StyleEditSupport.
        /// </summary>
        private class ChangeListener
        {
            /// <summary>
            /// Weak so that the StylesEditor's event subscriptions do not keep the edit support
            /// object reachable; each handler checks TryGetTarget first.
            /// </summary>
            private WeakReference<IEditSupport> editSupportWeakReference;

            public ChangeListener(StylesEditor stylesEditor, StyleTypes styleFilter, IEditSupport editSupport, IServiceProvider serviceProvider)
            {
                editSupportWeakReference = new WeakReference<IEditSupport>(editSupport);
                StylesEditor = stylesEditor;
                StyleFilter = styleFilter;
                ServiceProvider = serviceProvider;
            }

            private StylesEditor StylesEditor { get; set; }

            private StyleTypes StyleFilter { get; set; }

            private IServiceProvider ServiceProvider { get; set; }

            public void StyleListChanged(object sender, EventArgs e)
            {
                if (editSupportWeakReference.TryGetTarget(out IEditSupport editSupport))
                {
                    // Replaces the instance's templates with the editor's full current list, not
                    // just the changed item; Cast throws if any edited style is not an
                    // IStyleTemplate.
                    editSupport.SetEditableStyleTemplates(StylesEditor.EditedStyles.Cast<IStyleTemplate>());
                }
            }

            public void CreateNewStyleRequest(object sender, StylesEditor.CreateNewStyleEventArgs e)
            {
                if (!editSupportWeakReference.TryGetTarget(out IEditSupport editSupport))
                {
                    // If the instance is gone, CreatedStyle keeps whatever value the event args
                    // already had.
                    return;
                }

                // Uses the filter captured when the listener was built, so later changes to the
                // editor's StyleFilter property do not reach it.
                e.CreatedStyle = (IStyle)editSupport.CreateStyle(StyleFilter);
            }
        }
        public StyleTypes StyleFilter { get; set; }

        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            return true;
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Only the first selected instance is edited; with no selection or another type, no
            // pages are created.
            TemplateStyleGenerator instance = args.Instances.FirstOrDefault() as TemplateStyleGenerator;
            if (instance == null)
            {
                return CreatePropertyPagesResult.Empty;
            }

            TraceHelper.Assert(args.ServiceProvider != null, false);
            var stylesEditor = StylesEditor.CreateStylesEditor(args.ServiceProvider);
            TraceHelper.Assert(stylesEditor.EditServiceProvider == args.ServiceProvider, false);

            IEditSupport editSupport = instance;

            /* Initialize */
            stylesEditor.MaintainStyleOrder = true;
            // ToList gives the control its own list, and edits reach the instance only through the
            // StyleListChanged handler.
            stylesEditor.EditedStyles = editSupport.GetEditableStyleTemplates(StyleFilter, args.ServiceProvider).Cast<IStyle>().ToList();

            string name = GetSectionName();
            stylesEditor.Name = name;

            /* Set capabilities */
            stylesEditor.AllowCreateNew = true;
            stylesEditor.AllowDelete = true;
            stylesEditor.AllowDuplicate = true;
            stylesEditor.AllowReorder = true;

            /* Register callbacks */
            var changeListener = new ChangeListener(stylesEditor, StyleFilter, editSupport, args.ServiceProvider);
            // The listener is referenced only by these two event subscriptions, so it lives as
            // long as the editor control does.
            stylesEditor.StyleListChanged += changeListener.StyleListChanged;
            stylesEditor.CreateNewStyleRequest += changeListener.CreateNewStyleRequest;

            CreatePropertyPagesResult result = new CreatePropertyPagesResult(new Control[] { stylesEditor }, true);
            return result;
        }

        private string GetSectionName()
        {

            // For example, a StyleFilter of Line names the section with the singular converter's
            // text for Line, while any other value falls back to the resource string.
            if (StyleFilter == StyleTypes.Area || StyleFilter == StyleTypes.Line || StyleFilter == StyleTypes.Text || StyleFilter == StyleTypes.Point)
            {
                return StyleTypeConverterSingular.Instance.ConvertToString(StyleFilter);
            }

            return Editors_Resources.Stildefinitionen;
        }
    }
}
