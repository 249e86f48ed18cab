/*
 * Generic editor that builds WinForms property pages for providers of type T, showing surrogate
 * objects in place of the providers. Subclasses only supply creators, and each creator gets its
 * own DataProviderPropertyPage listing its surrogates for all selected T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Winforms.ComponentModel;

namespace BriveVik.Data.Providers.UI.WinformsPropertyEditors
{
    public class ProviderBaseEditor<T> : WinformsPropertyPageEditor where T : class
    {
        protected sealed override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            // Pages are offered only when AllOfType<T> holds for the instances. The method is
            // sealed, so subclasses cannot change this test.
            return (args.Instances.AllOfType<T>());
        }

        protected virtual IEnumerable<Func<T, Object>> GetSurrogateCreators()
        {
            // The default yields no creators, so the result carries an empty page array.
            yield break;
        }

        protected sealed override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            List<System.Windows.Forms.Control> _res = new List<System.Windows.Forms.Control>();
            foreach (Func<T, object> _creator in GetSurrogateCreators())
            {
                DataProviderPropertyPage _ppage = new DataProviderPropertyPage();
                List<Object> _objecs = new List<Object>();

                foreach (T _obj in args.Instances.OfType<T>())
                {
                    Object _sur = _creator(_obj);
                    if (_sur != null)
                        _objecs.Add(_sur);
                }

                // For example, three providers and a creator returning null for one give a page
                // with two surrogates. If every result is null, no page is added and the unused
                // one is disposed.
                if (_objecs.Count > 0)
                {
                    _ppage.SelectedObjects = _objecs.ToArray();
                    _ppage.Name = "Allgemein";
                    _ppage.Size = new System.Drawing.Size(200, 400);

                    _res.Add(_ppage);
                }
                else
                {
                    _ppage.Dispose();
                    _ppage = null;
                }
            }
            return new CreatePropertyPagesResult(_res.ToArray(), true);
        }
    }
}
