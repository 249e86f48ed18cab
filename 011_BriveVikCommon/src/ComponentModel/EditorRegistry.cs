using System;
using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel;

namespace BriveVik.Common.ComponentModel
{
    /// <summary>
    /// Über diese Klasse können Editoren für einzelne Typen registriert werden. Die Editoren werden je Editor-Basistyp
    /// über TypeDescriptor.AddEditorTable bekannt gemacht und können anschließend mit TypeDescriptor.GetEditor abgefragt werden.
    /// </summary>
    public static class EditorRegistry
    {
        #region Static Members

        /// <summary>
        /// Holds one editor table per editor base type. After AddEditorTable, the same Hashtable
        /// instance is also read by TypeDescriptor, so later entries become visible there.
        /// </summary>
        private static ConcurrentDictionary<Type, Hashtable> registeredEditors = new ConcurrentDictionary<Type, Hashtable>();
        private static object _sSyncObj = new object();

        #endregion

        public static void Register(Type tRegisterFor, Type tEditor, Type tEditorBase, bool synchronize)
        {
            if (tRegisterFor == null)
            {
                throw new ArgumentNullException(nameof(tRegisterFor));
            }
            if (tEditor == null)
            {
                throw new ArgumentNullException(nameof(tEditor));
            }
            if (tEditorBase == null)
            {
                throw new ArgumentNullException(nameof(tEditorBase));
            }
            // The editor must derive from the base type, or GetEditor could not return it as that
            // type.
            if (!tEditorBase.IsAssignableFrom(tEditor))
            {
                throw new ArgumentOutOfRangeException(nameof(tEditor), tEditor.Name + " muss von " + tEditorBase.Name + " abgeleitet sein.");
            }

            // Calls itself again inside the lock with synchronize false, so the registry and the
            // shared Hashtable are changed by one thread at a time.
            if (synchronize)
            {
                //sobald mehrere worksheets geladen werden, besteht die möglichkeit, daß zwei threads einen
                //tabellentyp registrieren, bei einem der beiden käme es dann zu einem fehler, weil beim
                //registrieren die collection backendseitig verändert wird und dabei eine fehlermeldung kommt...

                lock (_sSyncObj)
                {
                    Register(tRegisterFor, tEditor, tEditorBase, false);
                }
                return;
            }

            // A table is added to TypeDescriptor only once per base type. That one instance is
            // then filled in place.
            if (!registeredEditors.TryGetValue(tEditorBase, out Hashtable htable))
            {
                htable = new Hashtable();
                registeredEditors[tEditorBase] = htable;
                //hinweis nach https://github.com/Microsoft/referencesource/blob/master/System/compmod/system/componentmodel/attributes.cs#L429
                TypeDescriptor.AddEditorTable(tEditorBase, htable);
            }

            // Registering again for the same type replaces the earlier editor.
            htable[tRegisterFor] = tEditor;


            //um sicher zu sein, daß keine Probleme auftreten, wenn wir gar nicht über die typedescriptors gehen.
            object editorInstance = TypeDescriptor.GetEditor(tRegisterFor, tEditorBase);
            Logging.TraceHelper.Assert(editorInstance != null, "Falls dies passiert, wurde der Hinweis nicht beachtet, dass TypeDescriptor.AddEditorTable nirgends außerhalb dieser Funktion aufgerufen werden darf! Der betreffende Editor kann nicht registriert werden!", false);
            Logging.TraceHelper.Assert(editorInstance == null || editorInstance.GetType() == tEditor, "GetEditor liefert einen Editor, der nicht den registrierten Typ hat.", false);
        }
    }
}
