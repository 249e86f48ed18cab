/*
 * Holds the editing state of a view (selected source items, the relations between them and column
 * definitions) and moves it in both directions between the editor and the view. BuildRelations and
 * BuildColumnDefinitions read an existing view into these lists. UpdateJoin turns the relations
 * into a left-deep tree of JoinViewItem nodes inside a fresh DataSourceViewItem, and
 * UpdateColumnDefinitions then rebuilds that item's columns, expressions, filter and column order
 * from the definitions. UpdateJoin must run before UpdateColumnDefinitions, because the latter
 * casts view.ViewItem to DataSourceViewItem and reads its SourceItem; UpdateAll runs them in that
 * order. Subclasses supply column creation, expression editing and relation editors.
 */
using Resources = BriveVik.Data.Common.Properties.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Properties;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Data.Common.Views.Editors;

namespace BriveVik.Data.Common.Views.Editors
{
    /// <summary>
    /// Callers can reach Relations, ColumnDefinitions and SelectedSourceItems and change them
    /// directly, and no event is raised then. Only the Add/Remove methods below raise the change
    /// events.
    /// </summary>
    public abstract class DefaultViewEditorHost : IViewEditorHost, IDisposable
    {
        /// <summary>
        /// Raised only by RemoveSelectedSourceItem, with the removed SourceItem as sender, not the
        /// host.
        /// </summary>
        public event EventHandler SelectedSourceItemRemoved;

        /// <summary>
        /// These two are raised only at the outermost
        /// BeginAddColumnDefinition/EndAddColumnDefinition pair, which lets listeners batch work
        /// over nested additions.
        /// </summary>
        public event EventHandler StartAddingColumnDefinitions;
        public event EventHandler EndAddingColumnDefinitions;

        /// <summary>
        /// The sender of both events is the ColumnDefinition that was added or removed, not the
        /// host.
        /// </summary>
        public event EventHandler ColumnDefinitionAdded;
        public event EventHandler ColumnDefinitionRemoved;

        /// <summary>
        /// Nesting depth of BeginAddColumnDefinition calls. EndAddColumnDefinition lowers it and
        /// clamps it at zero.
        /// </summary>
        int m_AddingColumnDefinition;

        /// <summary>
        /// Subclasses decide how columns are built. CreateColumnFromColumndefinition picks among
        /// the three Create* methods by the kind of definition and the ViewMode.
        /// </summary>
        public abstract bool EditExpression(IWindow wnd, ColumnDefinition def, IExpressionFunction factory = null);
        public abstract IEnumerable<IExpressionFunction> ExpressionFactories { get; }
        protected abstract Column CreateExpressionColumn(IDataSource ds, ColumnDefinition def);
        protected abstract Column CreateAggregatedColumn(IDataSource ds, ColumnDefinition def, Column innerColumn);
        protected abstract Column CreateColumn(IDataSource ds, ColumnDefinition def, Column innerColumn);

        /// <summary>
        /// Factories for the dialogs that edit a relation; the base class never calls them itself.
        /// </summary>
        public abstract IRelationEditor CreateRelationEditor();
        public abstract IRelationEditor CreateSpatialRelationEditor();
        /// <summary>
        /// Throws ArgumentNullException, with no parameter name, when view is null. If the view has
        /// no ViewItem yet, an empty DataSourceViewItem is assigned so later reads of View.ViewItem
        /// find one.
        /// </summary>
        protected DefaultViewEditorHost(IDefaultView view)
        {
            ReadErrors = new List<Exception>();

            if (view == null)
            {
                throw new ArgumentNullException();
            }

            View = view;
            if (View.ViewItem == null)
            {
                View.ViewItem = new DataSourceViewItem();
            }
        }

        /// <summary>
        /// Set only by the constructor and cleared by Dispose; after Dispose, DefaultView and
        /// ViewMode throw NullReferenceException.
        /// </summary>
        public IView View { get; private set;}

        /// <summary>
        /// The cast holds because the constructor only accepts an IDefaultView.
        /// </summary>
        public IDefaultView DefaultView { get { return (IDefaultView)View; } }

        /// <summary>
        /// Assigning a different mode resets every column definition, because definitions built for
        /// one mode (aggregate or plain) carry state tied to it. Assigning the current mode does
        /// nothing.
        /// </summary>
        public ViewMode ViewMode
        {
            get
            {
                return DefaultView.ViewMode;
            }
            set 
            {
                if (DefaultView.ViewMode == value) { return; }
                DefaultView.ViewMode = value;
                foreach (var def in ColumnDefinitions)
                {
                    def.Reset();
                }
            }
        }

        /// <summary>
        /// Filled by BuildReleations with missing-table errors and Relation constructor exceptions,
        /// so a broken view still loads partially. This class never clears it.
        /// </summary>
        public List<Exception> ReadErrors { get; private set; }

        List<Relation> m_Relations = new List<Relation>();
        public List<Relation> Relations => m_Relations;

        List<ColumnDefinition> m_ColumnDefinitions = new List<ColumnDefinition>();
        public List<ColumnDefinition> ColumnDefinitions => m_ColumnDefinitions;

        List<SourceItem> m_SelectedSourceItems = new List<SourceItem>();

        public List<SourceItem> SelectedSourceItems => m_SelectedSourceItems;

        /// <summary>
        /// The event fires only when the item was actually in the list; the return value tells the
        /// caller the same thing.
        /// </summary>
        public bool RemoveSelectedSourceItem(SourceItem itm)
        {
            var result = SelectedSourceItems.Remove(itm);
            if (result)
            {
                SelectedSourceItemRemoved?.Invoke(itm, EventArgs.Empty);
            }
            return result;
        }

        /// <summary>
        /// The base version only links the source item. AddColumnDefinition fills in the inner-most
        /// column fields afterwards, and overrides can use columnName.
        /// </summary>
        protected virtual ColumnDefinition CreateColumnDefinition(SourceItem source, string columnName)
        {
            var result = new ColumnDefinition();

            result.SourceItem = source;

            return result;
        }

        /// <summary>
        /// Returns a blank definition. BuildColumnDefinitions copies every value from sourceColumn
        /// into it afterwards.
        /// </summary>
        protected virtual ColumnDefinition CreateColumnDefinition(Column sourceColumn)
        {
            return new ColumnDefinition();
        }

        /// <summary>
        /// Returns null when source is not among SelectedSourceItems, or when its data source has
        /// no column under columnName. In both cases nothing is added and no event fires. IndexOf
        /// serves only as a membership test.
        /// </summary>
        public ColumnDefinition AddColumnDefinition(SourceItem source, string columnName)
        {
            var index = SelectedSourceItems.IndexOf(source);
            if (index == -1) { return null; }

            var def = CreateColumnDefinition(source, columnName);
            var ds = source.GetIDataSource();

            def.InnerMostColumn = ds.Columns[columnName];
            if (def.InnerMostColumn == null) { return null; }
            def.InnerMostColumnName = def.InnerMostColumn.Name;
            def.InnerMostColumnCaption = def.InnerMostColumn.Caption;
            AddColumnDefinition(def);

            return def;
        }

        /// <summary>
        /// There is no duplicate check, so adding the same definition twice lists it twice and
        /// fires ColumnDefinitionAdded twice.
        /// </summary>
        public void AddColumnDefinition(ColumnDefinition def)
        {
            ColumnDefinitions.Add(def);
            FireColumnDefinitionAdded(def);
        }

        /// <summary>
        /// Example: Begin, Begin, End, End raises StartAddingColumnDefinitions on the first Begin
        /// and EndAddingColumnDefinitions on the second End only.
        /// </summary>
        public void BeginAddColumnDefinition()
        {
            m_AddingColumnDefinition++;

            if (m_AddingColumnDefinition == 1) 
            { 
                StartAddingColumnDefinitions?.Invoke(this, EventArgs.Empty); 
            }
        }

        /// <summary>
        /// An unmatched call at depth zero takes the counter to -1, fires nothing and is reset to
        /// 0, so the next Begin again raises StartAddingColumnDefinitions.
        /// </summary>
        public void EndAddColumnDefinition()
        {
            m_AddingColumnDefinition--;
            if (m_AddingColumnDefinition == 0) 
            { 
                EndAddingColumnDefinitions?.Invoke(this, EventArgs.Empty); 
            }
            if (m_AddingColumnDefinition<0) { m_AddingColumnDefinition = 0; }
        }   

        protected void FireColumnDefinitionAdded(ColumnDefinition def)
        {
            ColumnDefinitionAdded?.Invoke(def, EventArgs.Empty);
        }

        protected void FireColumnDefinitionRemoved(ColumnDefinition def)
        {
            ColumnDefinitionRemoved?.Invoke(def, EventArgs.Empty);
        }

        /// <summary>
        /// ColumnDefinitionRemoved fires only if the definition was in the list.
        /// </summary>
        public bool RemoveColumnDefinition(ColumnDefinition def)
        {
            var result = ColumnDefinitions.Remove(def);
            if (result)
            {
                FireColumnDefinitionRemoved(def);
            }
            return result;
        }

        /// <summary>
        /// The SourceItem nodes anywhere under View whose BindSource is true.
        /// </summary>
        public IEnumerable<SourceItem> AvailableSourceItems
        {
            get
            {
                return View.FindNodesOfType<SourceItem>(i => i.BindSource);
            }
        }

        /// <summary>
        /// Clears first, so relations left over from an earlier read are dropped; ReadErrors is not
        /// cleared.
        /// </summary>
        public void BuildRelations()
        {
            Relations.Clear();
            BuildReleations(View, Relations);
        }

        /// <summary>
        /// Reads the join items under the view's source item. For each one, it finds the source
        /// items that own the outer left and right key columns and builds a Relation. A join whose
        /// table cannot be found, or whose Relation constructor throws, is logged to ReadErrors and
        /// skipped, so reading never stops halfway.
        /// </summary>
        protected virtual void BuildReleations(IView view, List<Relation> relations)
        {
            if (view == null) { throw new ArgumentNullException(); }
            IViewItem viewItem = null;
            if (view.ViewItem is DataSourceViewItem)
            {
                viewItem = (view.ViewItem as DataSourceViewItem).SourceItem;
            }


            var joins = new List<JoinViewItem>();

            viewItem.FindJoinViewItems(joins);
            if (joins.Count == 0) { return; }

            foreach (var item in joins)
            {
                var leftItem = item.FindSourceItemWithKey(item.OuterLeftKeyColumnName);
                var rightItem = item.FindSourceItemWithKey(item.OuterRightKeyColumnName);

                if (leftItem == null || rightItem == null)
                {
                    // When both sides are missing, only the left key name is reported.
                    var missing = leftItem == null ? item.OuterLeftKeyColumnName : item.OuterRightKeyColumnName;
                    ReadErrors.Add(new Exception(string.Format(ViewEditorResources.ErrTableNotFound, missing)));
                    continue;
                }

                Relation relation = null;
                try
                {
                    relation = new Relation(leftItem, rightItem,
                            item, item.JoinMode, item.LeftIndexType,
                            item.RightIndexType);
                }
                catch (Exception ex)
                {
                    ReadErrors.Add(ex);
                    continue;
                }

                relations.Add(relation);
            }
        }
        /// <summary>
        /// relFound is connected when it is a left join whose right side is relation's left side,
        /// or a full join touching relation's left side. A relation is never connected to itself.
        /// </summary>
        bool CalculateLeftJoinIsRelationConnected(Relation relation, Relation relFound)
        {
            if (relation == relFound) { return false; }
            if ((relFound.Type == JoinMode.Left) && (relation.Left == relFound.Right))
            {
                return true;
            }

            if (relFound.Type == JoinMode.Full)
            {
                if ((relation.Left==relFound.Left)
                    || (relation.Left==relFound.Right))
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// The rank counts how many left joins are chained before a free end or a full join is
        /// reached. Example: full A–B, left B→C, left C→D: B→C finds A–B (rank 0) and gets 1; C→D
        /// finds B→C and gets 2. Sorting by rank puts B→C before C→D, so B is already in the tree
        /// when C is joined.
        /// </summary>
        int CalculateLeftJoinRelationRank(List<Relation> relations, Relation relation)
        {
            int depth = 0;  // not the best way to detect circular joins
            return CalculateLeftJoinRelationRank(relations, relation, ref depth);
        }

        int CalculateLeftJoinRelationRank(List<Relation> relations, Relation relation, ref int depth)
        {
            // depth grows by one per hop. Once it passes the number of relations, the chain must
            // be looping, so the method throws instead of recursing forever.
            if (depth > relations.Count)
            {
                throw new InvalidOperationException(Resources.ErrorInvalidRelations);
            }
            // Only Full and Left are handled; any other join type reaches the final throw.
            if ((relation.Type == JoinMode.Full))
            {
                return 0;
            }

            // Only the first connected relation is followed, so the rank follows a single path
            // even when several relations connect.
            if (relation.Type == JoinMode.Left)
            {
                // die andere Relation an die Relation anbinden, die
                // auf dieser Seite aufsetzt 
                var relFound = relations.Where(
                    rel => CalculateLeftJoinIsRelationConnected(relation, rel)).FirstOrDefault();
                if (relFound==null)
                {
                    // nicht verbunden, komme nach oben
                    return 1;
                }
                depth++;
                var found = CalculateLeftJoinRelationRank(relations, relFound, ref depth);
                return (1 + found);
            }
            throw new InvalidOperationException();
        }


        /// <summary>
        /// Walks depth-first from first through every full relation that shares a source item with
        /// the current one, trying spatial joins first among the neighbours. Relations not
        /// connected to first are never added. A null first leaves selected empty.
        /// </summary>
        void SortFullRelsCollect(Relation first, List<Relation> all, List<Relation> selected, int depth)
        {
            if (first == null) { return; }
            if (depth > all.Count)
            {
                throw new InvalidOperationException(Resources.ErrorInvalidRelations);
            }

            selected.Add(first);

            var associated = all.Where(rel => (rel != first) 
                && (
                    (rel.Left == first.Left)
                    || (rel.Left == first.Right)
                    || (rel.Right == first.Left)
                    || (rel.Right == first.Right)
                    ))
                .OrderByDescending(rel => rel.IsSpatialJoin());

            foreach (var rel in associated)
            {
                // The Contains check stops relations from being visited twice in a cycle; the
                // depth guard is a second stop.
                if (!selected.Contains(rel))
                {
                    SortFullRelsCollect(rel, all, selected, depth + 1);
                }
            }
        }


        /// <summary>
        /// Returns the full relations in an order where each one touches an earlier one, or fewer
        /// relations if some are not connected. A spatial join is the start when there is one.
        /// </summary>
        List<Relation> SortFullRels(List<Relation> relations)
        {
            // Alle Full Relations muessen miteinander verknuepft hinstellen lassen.
            // afaict kann es passieren, dass eine full relation am baum haengt, aber die andere nicht 
            var fullRels = relations.Where(rel => rel.Type == JoinMode.Full).OrderByDescending(rel => rel.IsSpatialJoin()).ToList();

            // With no full relations, the empty list is returned and only left joins build the
            // tree.
            if (fullRels.Count == 0) { return fullRels; }

            // keine spatial first. versuche die beste rel zu finden
            Relation first = fullRels.First();

            // Without a spatial start, the chosen start is a relation one of whose sides no other
            // full relation touches, i.e. an end of a chain. Example: A–B, B–C: for A–B, A is
            // touched by 0 others and B by 1, min is 0, so A–B starts. If every relation is
            // touched on both sides (a ring), first stays null and the result is empty.
            if (!first.IsSpatialJoin())
            {
                first = null;
                foreach (var rel in fullRels)
                {
                    var leftToOtherLeft = fullRels.Where(r => r != rel && (r.Left == rel.Left || r.Right == rel.Left)).Count();
                    var leftToOtherRight = fullRels.Where(r => r != rel && (r.Left == rel.Right || r.Right == rel.Right)).Count();

                    var count = Math.Min(leftToOtherLeft, leftToOtherRight);

                    if (count < 1)
                    {
                        first = rel;
                        break;
                    }
                }
            }

            var selected = new List<Relation>();

            SortFullRelsCollect(first, fullRels, selected, 0);

            return selected;
        }


        /// <summary>
        /// Orders the relations so that each one after the first has one side already in the tree:
        /// full relations as a connected walk, then left joins by rank. Each step wraps the tree
        /// built so far as the left child of a new JoinViewItem. Key names are stored as
        /// "SourceName;Column" so PatchKeyColumnNames can later rewrite them into paths.
        /// </summary>
        protected virtual IViewItem BuildTreeFromRelations(IView view, List<Relation> relations)
        {
            relations.ForEach(rel => rel.Normalize());

            var fullRels = SortFullRels(relations);

            var leftRelations = relations.Cast<Relation>().
                Where(rel => rel.Type == JoinMode.Left).OrderBy(rel => CalculateLeftJoinRelationRank(relations, rel)).ToList();

            // sanity
            var allNodes = new List<Relation>();
            allNodes.AddRange(fullRels);
            allNodes.AddRange(leftRelations);

            // Fails when some full relations are not reachable from the chosen start, or when
            // relations of a type other than Full or Left remain after Normalize.
            if (allNodes.Count != relations.Count)
            {
                throw new InvalidOperationException(Resources.ErrorInvalidRelations);
            }

            var selectedSourceItems = new List<SourceItem>();
            IViewItem result = null;

            while (allNodes.Count > 0)
            {
                var node = allNodes[0];

                // The first relation joins its two source items directly. Example: full A–B gives
                // Join(A,B) with keys "A;k" and "B;k".
                if (result == null)
                {
                    result = new JoinViewItem(node.Left, node.Right)
                    {
                        LeftKeyColumnName = node.Left.Name + ";" + node.LeftKeyColumnName,
                        RightKeyColumnName = node.Right.Name + ";" + node.RightKeyColumnName,
                        JoinMode = node.Type,
                        LeftIndexType = node.LeftIndexType,
                        RightIndexType = node.RightIndexType
                    };

                    selectedSourceItems.Add(node.Left);
                    selectedSourceItems.Add(node.Right);
                    allNodes.Remove(node);
                    continue;
                }

                // Decides which side is new. For a left join with its left side in the tree, the
                // right side is added and swapNodes is true. For a right join, the left side is
                // added. A full join checks the right side and then the left, so when its left
                // side is present the right side is the one added.
                SourceItem item = null;
                bool swapNodes = false;

                if ((node.Type == JoinMode.Left) && selectedSourceItems.Contains(node.Left))
                {
                    item = node.Right;
                    swapNodes = true;
                }

                if ((node.Type == JoinMode.Right) && selectedSourceItems.Contains(node.Right))
                {
                    item = node.Left;
                }

                if ((node.Type == JoinMode.Full) && selectedSourceItems.Contains(node.Right))
                {
                    item = node.Left;
                }
                if ((node.Type == JoinMode.Full) && selectedSourceItems.Contains(node.Left))
                {
                    item = node.Right;
                    swapNodes = true;
                }

                // Neither side is in the tree yet, so the ordering failed to connect this
                // relation.
                if (item == null)
                {
                    throw new InvalidOperationException(Resources.ErrorInvalidRelations);
                }

                // The existing tree is always the left child, so LeftKeyColumnName must name the
                // key on the side already in the tree: node.Left when swapNodes is true, otherwise
                // node.Right. Anything but Full becomes Left. Example: right join X–Y with Y
                // present gives Left join(tree, X) with keys "Y;…" and "X;…".
                result = new JoinViewItem(result, item)
                {
                    LeftKeyColumnName = swapNodes ? (node.Left.Name + ";" + node.LeftKeyColumnName) : (node.Right.Name + ";" + node.RightKeyColumnName),
                    RightKeyColumnName = swapNodes ? (node.Right.Name + ";" + node.RightKeyColumnName) : (node.Left.Name + ";" + node.LeftKeyColumnName),
                    JoinMode = node.Type == JoinMode.Full ? JoinMode.Full : JoinMode.Left,
                    LeftIndexType = node.LeftIndexType,
                    RightIndexType = node.RightIndexType
                };

                selectedSourceItems.Add(item);
                allNodes.Remove(node);

            }

            // Reached only with an empty relation list; UpdateJoin handles that case before
            // calling this method.
            if (result == null)
            {
                throw new InvalidOperationException(Resources.ErrorInvalidRelations);
            }
            return result;
        }

        /// <summary>
        /// Clears first, so definitions edited but not yet applied are lost.
        /// </summary>
        public void BuildColumnDefinitions()
        {
            ColumnDefinitions.Clear();
            BuildColumnDefinitions(View, ColumnDefinitions);
        }

        /// <summary>
        /// The parameters hide the View and ColumnDefinitions properties of the same names. Deleted
        /// columns are skipped. Columns are ordered visible before hidden (false sorts first), then
        /// by GetColumnIndex(999).
        /// </summary>
        protected virtual void BuildColumnDefinitions(IView View, List<ColumnDefinition> ColumnDefinitions)
        {
            if ((View == null) || (ColumnDefinitions == null))
            {
                throw new ArgumentNullException();
            }

            if (View.ViewItem == null)
            {
                return;
            }

            var viewItem = View.ViewItem;
            var ds = viewItem.GetIDataSource();

            foreach (Column col in ds.Columns.Where(col=>!col.Deleted)
                            .OrderBy(col => col.Hidden)
                            .ThenBy(col => col.GetColumnIndex(999)))
            {
                // Infrastructure columns are never shown to the user as definitions.
                if (col.IsInfrastructureColumn) { continue; }

                var def = CreateColumnDefinition(col);
                def.Name = col.Name;
                def.Caption = col.Caption;
                def.Visible = col.Visible;
                def.Column = col;

                // There are three kinds of column. External managed columns are kept as the column
                // itself. Plain columns record their inner-most column, unwrapping one
                // JoinedColumn level. Expression columns keep their expression. Any other
                // calculated column throws NotSupportedException.
                if (col is IExternalManagedColumn)
                {
                    def.ExternalManagedColumn = col;
                }
                else if (!col.IsCalculated)
                {
                    def.InnerMostColumn = (col.InnerColumn is JoinedColumn) 
                    ? (col.InnerColumn as JoinedColumn).InnerMostColumn
                    : col.InnerColumn;
                    def.InnerMostColumnName = def.InnerMostColumn != null ? def.InnerMostColumn.Name : null;
                    def.InnerMostColumnCaption = def.InnerMostColumn != null ? def.InnerMostColumn.Caption : null;

                    // SourceItemName is written by UpdateColumnFromColumnDefinition and tells
                    // apart columns from the same table joined twice. Without it, the first
                    // selected item whose DataSourceName matches is used. If nothing matches,
                    // SourceItem stays null and UpdateColumnDefinitions later skips the
                    // definition.
                    if (!string.IsNullOrEmpty(col.ExtendedProperties["SourceItemName"]))
                    {
                        var name = col.ExtendedProperties["SourceItemName"];
                        def.SourceItem = SelectedSourceItems.Where(sItem => sItem.Name == name).FirstOrDefault();
                    }
                    else
                    {
                        def.SourceItem = SelectedSourceItems.Where(sItem => sItem.DataSourceName == def.InnerMostColumn.DataSource.Name).FirstOrDefault();
                    }

                    // A caption equal to the inner caption is cleared, so the definition keeps
                    // following the source caption; UpdateColumnFromColumnDefinition falls back to
                    // InnerMostColumnCaption when Caption is empty.
                    if (def.Caption == def.InnerMostColumnCaption)
                    {
                        def.Caption = null;
                    }
                    if (col is AggregatedColumn)
                    {
                        def.GroupByMode = (col as AggregatedColumn).GroupByMode;
                    }
                }
                else if (col is ExpressionColumnBase)
                {
                    def.IsExpressionColumn = true;
                    def.Expression = (col as ExpressionColumnBase).Expression;
                }
                else
                {
                    throw new NotSupportedException();
                }
                def.DataType = col.DataType;
                def.TypeConverter = col.TypeConverter;
                def.TypeEditor = col.TypeEditor;

                // The filters stored in the column properties are pulled out and converted,
                // through a temporary filter row that the using block disposes, into their
                // external form for editing. UpdateColumnFromColumnDefinition writes def.Filter
                // back into the properties.
                def.ExtendedProperties.AddRange(col.ExtendedProperties);

                var filterExpression = ViewHelper.GetFilterExpressionsFromProperties(def.ExtendedProperties);
                using (var row = ds.CreateFilterRow())
                {
                    for (int i = 0; i < filterExpression.Length; i++)
                    {
                        filterExpression[i] = row.PatchExpressionForExternalRepresentation(filterExpression[i]);
                    }
                }
                def.Filter = filterExpression;
                ColumnDefinitions.Add(def);
            }
        }

        /// <summary>
        /// The stored column is cloned by serialization and the clone is attached to ds, so the
        /// column kept in the definition is not bound to the new data source.
        /// </summary>
        protected Column CreateExternalManagedColumn(IDataSource ds, ColumnDefinition def)
        {
            if (def.ExternalManagedColumn == null) { return null; }

            var result = def.ExternalManagedColumn.CloneBySerialization<Column>(null);
            result.SetDataSourceCore(ds as DataSourceBase);
            return result;
        }

        /// <summary>
        /// Precedence is external managed first, then expression, then aggregated or plain
        /// depending on mode. Only the last kind gets HasIdentity and HasSettings set here.
        /// </summary>
        protected Column CreateColumnFromColumndefinition(IDataSource ds, ColumnDefinition def, Column innerColumn, ViewMode mode)
        {
            Column newColumn;
            if (def.ExternalManagedColumn != null)
            {
                return CreateExternalManagedColumn(ds, def);
            }
            if (def.IsExpressionColumn)
            {
                return CreateExpressionColumn(ds, def);
            }

            newColumn = mode == ViewMode.Aggregate ? CreateAggregatedColumn(ds, def, innerColumn) : CreateColumn(ds, def, innerColumn);
            newColumn.HasIdentity = true;
            newColumn.HasSettings = true;

            return newColumn;
        }

        public void UpdateColumnDefinitions()
        {
            UpdateColumnDefinitions(View, ColumnDefinitions, ViewMode);
        }

        /// <summary>
        /// view.ViewItem must be a DataSourceViewItem, normally the one UpdateJoin installed; the
        /// cast throws otherwise. innerDataSource is the joined data the definitions refer to. ds
        /// is the item's own data source, whose columns are rebuilt from scratch.
        /// </summary>
        protected virtual void UpdateColumnDefinitions(IView view, List<ColumnDefinition> columnDefinitions, ViewMode mode)
        {
            if (view == null) { throw new ArgumentNullException("160026052011"); }

            var viewItem = (DataSourceViewItem)view.ViewItem;
            if (viewItem == null)  { throw new ArgumentNullException("164426052011"); }
            viewItem.Reset();

            var innerDataSource = viewItem.SourceItem.GetIDataSource();

            var ds = viewItem.GetIDataSource();

            ds.Columns.Clear();
            foreach (var def in columnDefinitions)
            {
                // External managed and expression columns need no inner column. Plain definitions
                // missing their inner-most column or source item are skipped without error.
                var isInnerColumnInDataSource = !def.IsExpressionColumn && def.ExternalManagedColumn == null;

                if (isInnerColumnInDataSource && ((def.InnerMostColumn == null) || (def.SourceItem == null)))
                {
                    continue;
                }

                // Matches either the inner-most column itself (single-table view) or a joined
                // column with the same inner-most column and the same SourceItemName, which
                // separates two joins of the same table.
                Column innerColumn = innerDataSource.Columns
                    .Where(c => (c == def.InnerMostColumn) 
                        || (c.InnerMostColumn == def.InnerMostColumn && c.ExtendedProperties["SourceItemName"] == def.SourceItem.Name))
                    .FirstOrDefault();
                if (isInnerColumnInDataSource && (innerColumn == null))
                {
                    throw new Exception(string.Format(ViewEditorResources.ErrColumnNotInResultSet,
                        string.Format("{0}.{1}", def.InnerMostColumn.DataSource.Caption, def.InnerMostColumnCaption)));
                }

                var newColumn = CreateColumnFromColumndefinition(ds, def, innerColumn, mode);
                UpdateColumnFromColumnDefinition(newColumn, def);

                // resolve caption conflict

                while (ds.Columns.FindByCaptionLocal(newColumn.Caption) != null)
                {
                    newColumn.Caption = LTComponentHelper.GetNextName(newColumn.Caption, false);
                }

                // add column to viewitem
                ds.Columns.Add(newColumn);
                // Stores the created column on the definition.
                def.NewColumn = newColumn;
            }
            // Throws when every definition was skipped; ds is then left with no columns.
            if (ds.Columns.Count == 0)
            {
                throw new InvalidOperationException(ViewEditorResources.ErrNoColumnsSelected);
            }

            // Runs after the loop, so every column is already in ds when the expressions are
            // verified.
            CompileExpressionColumns(ds);

            var filter = ViewHelper.GenerateFilterExpressionFromColumns(ds);
            // The filter is assigned to the data source first. Only if that works is it stored on
            // the view item; on failure the message shows the filter in its external form.
            try
            {
                ds.FilterExpression = filter;
            }
            catch(Exception ex)
            {
                var humanReadable = FilterRow.PatchExpressionForExternalRepresentationStatic(filter, null);
                throw new Exception(string.Format(ViewEditorResources.ErrExpressionEval, humanReadable, ex.Message), ex);
            }
            viewItem.FilterExpression = filter;


            UpdateColumnSort(ds);
        }

        /// <summary>
        /// Numbers the columns 0..n-1 with visible columns first; OrderBy is stable, so the order
        /// inside each group is kept. Example: [a hidden, b, c hidden, d] gives b=0, d=1, a=2, c=3.
        /// </summary>
        protected void UpdateColumnSort(IDataSource ds)
        {
            int index = 0;

            // we want forward references here, so sort is stable
            var sort = ds.Columns.OrderBy(col => col.Hidden);
            foreach (var col in sort)
            {
                col.SetColumnIndex(index);
                index++;
            }
        }

        /// <summary>
        /// Each expression column is matched by Name against the host's ColumnDefinitions; First
        /// throws when no definition has that name. The type converter is inferred during
        /// verification only when the definition has none. Errors are rethrown with the column
        /// caption when the definition has an ExpressionName, otherwise with the expression text.
        /// </summary>
        protected void CompileExpressionColumns(IDataSource ds)
        {
            var cols = ds.Columns.Where(c => c is ExpressionColumnBase)
                .Select(c => c as ExpressionColumnBase).ToArray();
            foreach (var col in cols)
            {
                var def = ColumnDefinitions.Where(d => d.Name == col.Name).First();

                try
                {
                    col.Expression = def.Expression;
                    col.InitializeTypeConverterOnVerify = def.TypeConverter == null;
                    col.VerifyExpression();
                }
                catch (Exception ex)
                {
                    if (!string.IsNullOrEmpty(def.ExpressionName))
                    {
                        throw new Exception(string.Format(ViewEditorResources.ErrExpressionEval2, col.Caption, ex.Message), ex);
                    }
                    else
                    {
                        throw new Exception(string.Format(ViewEditorResources.ErrExpressionEval, def.Expression, ex.Message), ex);
                    }
                }
            }
        }


        /// <summary>
        /// Any exception from the ReadOnly setter is swallowed, and DebuggerStepThrough keeps the
        /// debugger from stepping into it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        static void TrySetReadOnly(Column c, bool b)
        {
            try
            {
                c.ReadOnly = b;
            }
            catch
            {
            }
        }
        /// <summary>
        /// When true, every definition must carry a Name, and names are never replaced by a new
        /// GUID.
        /// </summary>
        public bool AlwaysUseColumnDefinitionNames { get; set; } = false;

        /// <summary>
        /// First decides whether the data type must be detected again (newColumnDetectDataType).
        /// That happens for a new definition, with no Column or no Name, or when a non-calculated
        /// column's type no longer matches the stored type. Then every setting from the definition
        /// is pushed onto col.
        /// </summary>
        protected virtual void UpdateColumnFromColumnDefinition(Column col, ColumnDefinition def)
        {
            if ((col == null) || (def == null))
            {
                throw new ArgumentNullException();
            }
            if (string.IsNullOrEmpty(def.Name) && AlwaysUseColumnDefinitionNames) 
            {
                throw new ArgumentNullException("885957276: Wenn AlwaysUseColumnDefinitionNames==true, muss die ColumnDefinition einen Namen enthalten.");
            }

            bool newColumnDetectDataType = false;

            if ((def.Column == null) || (string.IsNullOrEmpty(def.Name)))
            {
                newColumnDetectDataType = true;
            }
            else
            {
                Type innerDataType = null;

                // ColumnDefinition existed before, its likely that we've loaded this one from somewhere
                if ((col is BriveVik.Data.Common.Specialized.AggregatedColumn) || col.IsCalculated)
                {
                    if (col is BriveVik.Data.Common.Specialized.AggregatedColumn)
                    {
                        (col as BriveVik.Data.Common.Specialized.AggregatedColumn).DetectDataType();
                    }
                    innerDataType = col.DataType;
                }
                else
                {
                    innerDataType = col.InnerMostColumn.DataType;
                }


                if (def.DataType != innerDataType)
                {
                    if (col.IsCalculated==false)
                    {
                        newColumnDetectDataType = true;
                    }
                }
            }

            // A new GUID name gives the rebuilt column a fresh identity, unless names are forced
            // to stay.
            if (newColumnDetectDataType && !AlwaysUseColumnDefinitionNames)
            {
                def.Name = Guid.NewGuid().ToString();
            }

            if (!string.IsNullOrEmpty(def.Name))
            {
                col.Name = def.Name;
            }

            // Caption precedence: the definition's caption, then the inner-most caption, otherwise
            // whatever caption the created column already has.
            if (!string.IsNullOrEmpty(def.Caption))
            {
                col.Caption = def.Caption;
            }

            if (string.IsNullOrEmpty(def.Caption) && !string.IsNullOrEmpty(def.InnerMostColumnCaption))
            {
                col.Caption = def.InnerMostColumnCaption;
            }

            // Non-aggregated columns can always take the inner column's settings; aggregated ones
            // only when CanUseInnerSettings says so.
            var aggregatedColumn = col as BriveVik.Data.Common.Specialized.AggregatedColumn;
            var canUseInnerSettings = aggregatedColumn == null || aggregatedColumn.CanUseInnerSettings;

            // On re-detection, an expression column takes its own computed type. A plain one
            // copies type, converter, editor and a fresh PropertyBag of the inner column's
            // properties; def.Filter is kept and applied at the end.
            if (newColumnDetectDataType && canUseInnerSettings)
            {
                if (aggregatedColumn != null)
                {
                    aggregatedColumn.DetectDataType();
                }

                if (def.IsExpressionColumn)
                {
                    def.DataType = col.DataType;
                }
                else
                {
                    def.DataType = def.InnerMostColumn.DataType;
                    def.TypeConverter = def.InnerMostColumn.TypeConverter;
                    def.TypeEditor = def.InnerMostColumn.TypeEditor;
                    def.ExtendedProperties = new PropertyBag();
                    def.ExtendedProperties.AddRange(def.InnerMostColumn.ExtendedProperties);
                }

            }

            // An aggregate whose result differs from its input takes its own type. It keeps the
            // inner converter only when grouping or when ApplyBaseTypeConverter allows it;
            // otherwise it takes the default format setting for the type and no editor.
            if (newColumnDetectDataType && !canUseInnerSettings)
            {
                if (aggregatedColumn != null)
                {
                    aggregatedColumn.DetectDataType();
                }
                def.DataType = col.DataType;

                if ((def.GroupByMode == GroupByMode.Group) || 
                    ((aggregatedColumn != null) && AggregatedDataSource.ApplyBaseTypeConverter(def.GroupByMode, def.DataType)))
                {
                    def.TypeConverter = def.InnerMostColumn.TypeConverter;
                    def.TypeEditor = def.InnerMostColumn.TypeEditor;
                }
                else
                {
                    def.TypeConverter = FormatSettingsProvider.Current.GetDefaultFormatSetting(def.DataType) as TypeConverter;
                    def.TypeEditor = null;
                }
            }

            // With the type unchanged, a stored format setting that cannot show its settings
            // dialog is replaced by the inner column's converter and editor.
            if (!newColumnDetectDataType && canUseInnerSettings && !def.IsExpressionColumn)
            {
                if ((def.TypeConverter is IFormatSetting) && 
                    !FormatSettingsProvider.Current.CanDisplaySettingsDialog(def.TypeConverter as IFormatSetting))
                {
                    def.TypeConverter = def.InnerMostColumn.TypeConverter;
                    def.TypeEditor = def.InnerMostColumn.TypeEditor;
                }
            }
            col.DataType = def.DataType;
            col.TypeConverter = def.TypeConverter;
            col.TypeEditor = def.TypeEditor;
            col.ExtendedProperties.AddRange(def.ExtendedProperties);

            // Visible and Hidden are always set as opposites.
            col.Visible = def.Visible;
            col.Hidden = !def.Visible;

            var isInnerColumnInDataSource = !def.IsExpressionColumn && def.ExternalManagedColumn == null;

            // Plain columns copy the read-only state of their inner-most column; a setter that
            // refuses is ignored.
            if (isInnerColumnInDataSource)
            {
                TrySetReadOnly(col, def.InnerMostColumn.ReadOnly);
            }

            // Cleared first, so a column without a source item does not keep an old name.
            // BuildColumnDefinitions and UpdateColumnDefinitions read this property to match
            // columns to source items.
            col.ExtendedProperties["SourceItemName"] = null;
            if (def.SourceItem != null)
            {
                col.ExtendedProperties["SourceItemName"] = def.SourceItem.Name;
            }

            col.ExtendedProperties.ApplyFilterExpressionsToProperties(def.Filter);

        }

        public void UpdateJoin()
        {
            UpdateJoin(View, Relations, ColumnDefinitions, SelectedSourceItems, ViewMode);
        }

        /// <summary>
        /// A fresh DataSourceViewItem replaces the view's item before the checks below, so if one
        /// of them throws, the view is left with an item that has no SourceItem.
        /// </summary>
        protected virtual void UpdateJoin(IView view, List<Relation> relations, List<ColumnDefinition> columnDefinitions, List<SourceItem> sourceItems, ViewMode mode)
        {
            if (view == null) { throw new ArgumentNullException("111602082011"); }
            if (relations == null) { throw new ArgumentNullException("111702082011"); }

            if ((columnDefinitions == null) || (columnDefinitions.Count == 0))
            {
                throw new InvalidOperationException(Resources.ErrViewNoColumns);
            }
            var viewItem = new DataSourceViewItem();
            view.ViewItem = viewItem;

            // detect loose tables
            if ((sourceItems.Count > 1))
            {
                foreach (var src in sourceItems)
                {
                    var queryRel = relations
                        .Where(rel => rel.Left == src || rel.Right == src);
                    if (queryRel.FirstOrDefault() == null)
                    {
                        // loose table
                        throw new InvalidOperationException(Resources.ErrViewTableshavenoconnection);
                    }
                }
            }

            // With no relations this is a single-table view. All definitions with an inner-most
            // column must share one data source, and the source item is picked by that data
            // source's name; First throws when no selected item matches.
            if (relations.Count == 0)
            {
                IDataSource ds = null;
                foreach (var def in columnDefinitions)
                {
                    if (def.InnerMostColumn == null) { continue; }
                    if (ds == null)
                    {
                        ds = def.InnerMostColumn.DataSource;
                    }
                    if (ds != def.InnerMostColumn.DataSource)
                    {
                        throw new InvalidOperationException(Resources.ErrViewTableshavenoconnection);
                    }
                }

                if (sourceItems.Count == 0)
                {
                    throw new InvalidOperationException(Resources.ErrViewNoTablesSelected);
                }

                var firstDef = columnDefinitions
                    .Where(d => (!d.IsExpressionColumn) && (d.InnerMostColumn?.DataSource != null))
                    .FirstOrDefault();

                if (firstDef == null)
                {
                    throw new InvalidOperationException(Resources.ErrViewNoColumns);
                }

                var item = sourceItems.Cast<SourceItem>()
                    .Where(src => src.DataSourceName == firstDef.InnerMostColumn.DataSource.Name).First();

                viewItem.SourceItem = item;

                return;
            }

            // Otherwise the relation tree becomes the item's source, and the temporary
            // "Source;Column" key names are rewritten into paths.
            IViewItem leftRoot = BuildTreeFromRelations(view, relations);
            if (leftRoot == null)
            {
                throw new InvalidOperationException(Resources.ErrViewTooComplex);
            }

            viewItem.SourceItem = leftRoot;

            // fix source names
            PatchKeyColumnNames(leftRoot, null);




        }

        /// <summary>
        /// Walks upward from a source item's parent join. At each level, a key stored as
        /// "thisSource;col" on the side we came from becomes prefix+col, and the prefix gains "L."
        /// or "R." per level climbed. Example: Join2(Join1(A,B),C) with Join2.LeftKey "B;k": from
        /// B, Join1's right key becomes "k", then at Join2 the left key becomes "R.k".
        /// </summary>
        protected virtual void PatchKeyColumnNames(JoinViewItem item, IViewItem lastItem, string lastColumnName, SourceItem sourceItem)
        {
            if (item == null) { return; }

            if (item.LeftChild == lastItem)
            {
                // this will have a tmpname like sourceItemLeft.Name+columName
                // because we currently have 2 datasources L and R, who have keycolumn of the same name :(
                var parts = item.LeftKeyColumnName.Split(';');
                // Keys already rewritten hold no ";" and keys of other sources have another name
                // in parts[0], so each pass rewrites only its own source's keys.
                if (parts.Length==2 && (parts[0]==sourceItem.Name))
                { 
                    item.LeftKeyColumnName= lastColumnName + parts[1];
                }
                PatchKeyColumnNames(item.Parent as JoinViewItem, item, "L." + lastColumnName, sourceItem);
            }


            if (item.RightChild == lastItem)
            {
                var parts = item.RightKeyColumnName.Split(';');
                if (parts.Length == 2 && (parts[0] == sourceItem.Name))
                {
                    item.RightKeyColumnName = lastColumnName + parts[1];
                }
                item.RightKeyColumnName = lastColumnName + item.RightKeyColumnName;
                PatchKeyColumnNames(item.Parent as JoinViewItem, item, "R." + lastColumnName, sourceItem);
            }
        }

        /// <summary>
        /// Only a JoinViewItem root needs rewriting; each source item under it starts a walk at its
        /// own parent join.
        /// </summary>
        protected virtual void PatchKeyColumnNames(IViewItem item, IViewItem last)
        {
            if (!(item is JoinViewItem)) { return; }

            foreach (var src in item.SourceItems())
            {

                var lowest = src.Parent;
                PatchKeyColumnNames(lowest as JoinViewItem, src, "", src);
            }
        }

        /// <summary>
        /// Join first, then columns, because UpdateColumnDefinitions needs the DataSourceViewItem
        /// that UpdateJoin installs. It then resets the view, requests its list and reads Count;
        /// the cast requires View to implement IDataSourceSource.
        /// </summary>
        public virtual void UpdateAll()
        {
            UpdateJoin();
            UpdateColumnDefinitions();

            View.Reset();
            var list = ((IDataSourceSource)View).GetList();
            var itemCount = list.Count;
        }

        /// <summary>
        /// Drops the event handlers and lists and clears View. After Dispose, members that use View
        /// or the lists throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            ColumnDefinitionAdded = null;
            ColumnDefinitionRemoved = null;
            EndAddingColumnDefinitions = null;
            m_ColumnDefinitions = null;
            m_Relations = null;
            m_SelectedSourceItems = null;
            SelectedSourceItemRemoved = null;
            StartAddingColumnDefinitions = null;
            View = null;

        }

    }

}
