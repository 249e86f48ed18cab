/*
 * Finds data bindings that occur more than once with the same BindFrom, BindTo and type, and marks
 * every extra copy as deleted. GetBindings yields every binding that is not already deleted,
 * GetDoppelbindungen sorts them so that equal entries sit next to each other, and Run deletes all
 * but the first of each group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;


using Win32 = System.Windows.Forms.IWin32Window;
using BriveVik.GDI;

namespace BriveVik.Easymap.Aggregation.Commands

{
    class UpgradeFixStrukturEinschiebenHatBindungenDoppeltEingefuegt : UpgradeFixItem
    {
        public UpgradeFixStrukturEinschiebenHatBindungenDoppeltEingefuegt()
            : base(new Version(10, 0, 0), new Version(10, 0, 3)) { }


        /// <summary>
        /// Returns false only for an ILTComponent already marked deleted; every other object
        /// passes.
        /// </summary>
        private bool CheckDoppelbindung(object b)
        {
            if (b is ILTComponent && ((ILTComponent)b).Deleted)
                return false;

            if (b is BaseMapBinding)
                return true;
            if (b is ReferenceBinding)
                return true;
            if (b is ReferenceInvariantDatasourceBinding)
                return true;
            if (b is DistrictInfosBinding)
                return true;
            if (b is ErzwungeneLoeschweitergabeDistrictInfos)
                return true;

            return true;
        }

        private IEnumerable<IDataBinding> GetBindings(EMDocument doc)
        {
            foreach (object db in doc.DataBindingManager.DataBindings)
            {
                if (CheckDoppelbindung(db))
                    yield return (IDataBinding)db;
            }
        }

        //es muss eine Doppelbindung vorhanden sein
        private IEnumerable<IDataBinding> GetDoppelbindungen(EMDocument doc, Type tBindung)
        {
            string bindFrom = null;
            string bindTo = null;
            Type type = null;

            // OrderBy is stable, so the last sort (type name) wins and ties keep the BindTo and
            // then BindFrom order, which makes equal entries neighbours. An entry is yielded when
            // it matches the one before it, so the first of each group is never yielded.
            foreach (var db in GetBindings(doc).OrderBy(_db => _db.BindFrom).OrderBy(_db => _db.BindTo).OrderBy(_db => _db.GetType().Name))
            {
                if (db.BindFrom == bindFrom && db.BindTo == bindTo && db.GetType() == type)
                    yield return db;
                bindFrom = db.BindFrom;
                bindTo = db.BindTo;
                type = db.GetType();
            }
        }



        /// <inheritdoc/>
        protected override void Run(Win32 wnd, EMDocument doc, XmlReader reader)
        {
            IDataBinding[] bindungenBestandsebene
                = GetDoppelbindungen(doc, typeof(BaseMapBinding)).ToArray();

            // The status text is set only when duplicates were found.
            if (bindungenBestandsebene.Length > 0)
            {
                doc.SetStatus( Command_Resources.EntfernungDoppeltEingefuegterBindungen);
            }

            // Only the later copies are marked deleted, so exactly one binding of each group
            // stays.
            foreach (var db in bindungenBestandsebene)
            {
                ((ILTComponent)db).Deleted = true;          
            }
        }
    }
}
