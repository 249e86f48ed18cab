/*
 * Adds and deletes the set of data bindings that tie one aggregation structure component to the
 * current document. InsertBindings builds each binding kind in a fixed order and registers it
 * through DocumentHelper, skipping the optional kinds whose CheckBindingNeeded test fails.
 * RemoveBindings builds the same kinds again only to read their BindFrom and BindTo endpoints. It
 * then looks up the single registered binding of that type between those endpoints and deletes it.
 * Each public call groups all of its changes in one undo container, which is closed in a finally
 * block even when a step throws.
 */
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components.Adapter;


namespace BriveVik.Easymap.Aggregation.Factories.Bindings {

    public class AggregationStructureFactoryBindingManager {

        /// <summary>
        /// The document this factory is
        /// currently working with.
        /// </summary>
        protected EMDocument m_Document = null;

        /// <summary>
        /// Must be set before InsertBindings or RemoveBindings is called; both throw
        /// InvalidOperationException while it is null.
        /// </summary>
        public EMDocument Document { get { return m_Document; } set { m_Document = value; } }

        /// <summary>
        /// Sets '0' as the fill character and calls Bind before the binding is handed to
        /// AddBinding; the other kinds are registered without Bind being called here.
        /// </summary>
        private HierarchicalKeyBinding CreateHierarchicalReferenceBinding(AggregationStructureComponent ast) {
            HierarchicalKeyBinding hrb = new HierarchicalKeyBinding(Document, ast);
            hrb.FillChar = '0';
            hrb.Bind();
            return hrb;
        }

        /// <summary>
        /// When either endpoint is null, the binding is dropped without notice unless
        /// allowFromOrToNull is true. In that case it is registered with the null endpoint as it
        /// is.
        /// </summary>
        private void AddBinding(IDataBinding db, bool allowFromOrToNull) {
            if (db.BindFrom == null || db.BindTo == null) {
                if (!allowFromOrToNull) {
                    return;
                }
            }
            DocumentHelper.CreateBinding(Document, db, db.BindFrom, db.BindTo, false, true);
        }

        public void InsertBindings(AggregationStructureComponent ast) {
            if (Document == null) {
                throw new System.InvalidOperationException("Document == null");
            }
            // The component's Caption goes into the undo container's text, so ast must not be
            // null.
            Document.UndoManager.BeginContainer("Einfügen der Bindungen für " + ast.Caption, null);

            try {
                BaseMapBinding bmb = new BaseMapBinding(Document, ast);
                // The base map binding is the only kind that is registered even when one of its
                // endpoints is null.
                AddBinding(bmb, true);

                ReferenceBinding rb = new ReferenceBinding(Document, ast);
                AddBinding(rb, false);

                ReferenceInvariantDatasourceBinding rb2 = new ReferenceInvariantDatasourceBinding(Document, ast);
                AddBinding(rb2, false);

                DistrictInfosBinding dib = new DistrictInfosBinding(Document, ast);
                AddBinding(dib, false);

                if (SymbolAnalysisAdapter.CheckBindingNeeded(ast)) {
                    SymbolAnalysisAdapterBinding s = new SymbolAnalysisAdapterBinding(Document, ast);
                    AddBinding(s, false);
                }

                if (HierarchicalKeyBinding.CheckBindingNeeded(ast)) {
                    var hrb = CreateHierarchicalReferenceBinding(ast);
                    AddBinding(hrb, false);
                }

                ErzwungeneLoeschweitergabeDistrictInfos edi = new ErzwungeneLoeschweitergabeDistrictInfos(Document, ast);
                AddBinding(edi, false);

                ErzwungeneLoeschweitergabeReferenceBinding ereb = new ErzwungeneLoeschweitergabeReferenceBinding(Document, ast);
                // Added only when IsSharedReference is false.
                if (!ereb.IsSharedReference) {
                    AddBinding(ereb, false);
                }

                if (HierarchicalReadOnlyBaseLayerBinding.CheckBindingNeeded(ast)) {
                    HierarchicalReadOnlyBaseLayerBinding hr = new HierarchicalReadOnlyBaseLayerBinding(Document, ast);
                    AddBinding(hr, false);
                }
            } finally {
                Document.UndoManager.EndContainer();
            }
        }

        /// <summary>
        /// Returns default(T) when no binding or more than one binding of type T connects the two
        /// endpoints. For example, two matches give default, and the caller then removes nothing.
        /// </summary>
        private T GetOnlyBinding<T>(string from, string to) where T : IDataBinding {
            var x = Document.DataBindingManager.FindFromTo(from, to, typeof(T));
            if (x == null || x.Length != 1) {
                return default(T);
            }
            return (T)x[0];
        }

        /// <summary>
        /// A null argument comes from a failed lookup and is ignored.
        /// </summary>
        private void RemoveBinding(BaseDataBinder db) {
            if (db == null) {
                return;
            }
            AggregationStructureBinding asb = db as AggregationStructureBinding;
            // Unbinding through this path relies on ResetPropertiesWhileUnbinding being false, so
            // the method throws rather than delete a binding that has it set.
            if (asb != null && asb.ResetPropertiesWhileUnbinding) {
                throw new System.InvalidOperationException("Hier wird davon ausgegangen, dass ResetPropertiesWhileUnbinding==false ist.");
            }
            DocumentHelper.DeleteBinding(Document, db);
        }

        /// <summary>
        /// Follows the same order and the same CheckBindingNeeded conditions as InsertBindings. Any
        /// binding that is not found is skipped, so a binding kind that was never added does not
        /// stop the removal of the others.
        /// </summary>
        public void RemoveBindings(AggregationStructureComponent ast) {
            if (Document == null) {
                throw new System.InvalidOperationException("Document == null");
            }
            Document.UndoManager.BeginContainer("Löschen der Bindungen für " + ast.Caption, null);

            try {
                // These objects are never registered; they exist only so their BindFrom and BindTo
                // values can be used for the lookups below.
                BaseMapBinding bmbRef = new BaseMapBinding(Document, ast);
                ReferenceBinding rbRef = new ReferenceBinding(Document, ast);
                ReferenceInvariantDatasourceBinding rb2Ref = new ReferenceInvariantDatasourceBinding(Document, ast);
                DistrictInfosBinding dibRef = new DistrictInfosBinding(Document, ast);
                ErzwungeneLoeschweitergabeDistrictInfos ediRef = new ErzwungeneLoeschweitergabeDistrictInfos(Document, ast);
                ErzwungeneLoeschweitergabeReferenceBinding erebRef = new ErzwungeneLoeschweitergabeReferenceBinding(Document, ast);

                BaseMapBinding bmb = GetOnlyBinding<BaseMapBinding>(bmbRef.BindFrom, bmbRef.BindTo);
                RemoveBinding(bmb);

                ReferenceBinding rb = GetOnlyBinding<ReferenceBinding>(rbRef.BindFrom, rbRef.BindTo);
                RemoveBinding(rb);

                ReferenceInvariantDatasourceBinding rb2 = GetOnlyBinding<ReferenceInvariantDatasourceBinding>(rb2Ref.BindFrom, rb2Ref.BindTo);
                RemoveBinding(rb2);

                DistrictInfosBinding dib = GetOnlyBinding<DistrictInfosBinding>(dibRef.BindFrom, dibRef.BindTo);
                RemoveBinding(dib);

                if (SymbolAnalysisAdapter.CheckBindingNeeded(ast)) {
                    SymbolAnalysisAdapterBinding sRef = new SymbolAnalysisAdapterBinding(Document, ast);
                    SymbolAnalysisAdapterBinding s = GetOnlyBinding<SymbolAnalysisAdapterBinding>(sRef.BindFrom, sRef.BindTo);
                    RemoveBinding(s);
                }

                if (HierarchicalKeyBinding.CheckBindingNeeded(ast)) {
                    HierarchicalKeyBinding hrbRef = new HierarchicalKeyBinding(Document, ast);
                    HierarchicalKeyBinding hrb = GetOnlyBinding<HierarchicalKeyBinding>(hrbRef.BindFrom, hrbRef.BindTo);
                    RemoveBinding(hrb);
                }

                ErzwungeneLoeschweitergabeDistrictInfos edi = GetOnlyBinding<ErzwungeneLoeschweitergabeDistrictInfos>(ediRef.BindFrom, ediRef.BindTo);
                RemoveBinding(edi);

                // This is removed whenever exactly one match exists, without the IsSharedReference
                // test that InsertBindings applies.
                ErzwungeneLoeschweitergabeReferenceBinding ereb = GetOnlyBinding<ErzwungeneLoeschweitergabeReferenceBinding>(erebRef.BindFrom, erebRef.BindTo);
                RemoveBinding(ereb);

                if (HierarchicalReadOnlyBaseLayerBinding.CheckBindingNeeded(ast)) {
                    HierarchicalReadOnlyBaseLayerBinding hrRef = new HierarchicalReadOnlyBaseLayerBinding(Document, ast);
                    HierarchicalReadOnlyBaseLayerBinding hr = GetOnlyBinding<HierarchicalReadOnlyBaseLayerBinding>(hrRef.BindFrom, hrRef.BindTo);
                    RemoveBinding(hr);
                }
            } finally {
                Document.UndoManager.EndContainer();
            }
        }
    }
}
