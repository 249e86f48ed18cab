/*
 * Backs a view editor. It holds the view, read errors, the mode, relations and column definitions,
 * and offers source items for selection. It adds, removes and edits column definitions, with an
 * event for each. Build and Update methods rebuild relations, the join and column definitions, and
 * two factories create relation editors.
 */
using BriveVik.Common.UIElements;
using System;
using System.Collections.Generic;

namespace BriveVik.Data.Common.Views.Editors
{
    public interface IViewEditorHost : IDisposable
    {
        IView View { get; }
        List<Exception> ReadErrors { get; }
        ViewMode ViewMode { get; set; }
        List<Relation> Relations { get; }
        List<ColumnDefinition> ColumnDefinitions { get; }

        IEnumerable<SourceItem> AvailableSourceItems { get; }

        List<SourceItem> SelectedSourceItems { get; }
        /// <summary>
        /// Returns a bool, as RemoveColumnDefinition does, so callers can see whether anything was
        /// removed.
        /// </summary>
        bool RemoveSelectedSourceItem(SourceItem itm);
        event EventHandler SelectedSourceItemRemoved;

        /// <summary>
        /// This overload builds a ColumnDefinition from a source item and a name and returns it;
        /// the next overload takes one already built.
        /// </summary>
        ColumnDefinition AddColumnDefinition(SourceItem source, string columName);
        void AddColumnDefinition(ColumnDefinition def);
        /// <summary>
        /// Begin and End sit beside the StartAddingColumnDefinitions and EndAddingColumnDefinitions
        /// events, so bulk additions go between one Begin call and one End call.
        /// </summary>
        void BeginAddColumnDefinition();
        void EndAddColumnDefinition();
        event EventHandler StartAddingColumnDefinitions;
        event EventHandler EndAddingColumnDefinitions;

        event EventHandler ColumnDefinitionAdded;
        event EventHandler ColumnDefinitionRemoved;
        bool RemoveColumnDefinition(ColumnDefinition def);

        /// <summary>
        /// expressionFactory defaults to null, so callers may omit it.
        /// </summary>
        bool EditExpression(IWindow wnd, ColumnDefinition def, IExpressionFunction expressionFactory = null);
        IEnumerable<IExpressionFunction> ExpressionFactories { get; }

        void BuildRelations();
        void BuildColumnDefinitions();
        void UpdateJoin();
        void UpdateColumnDefinitions();
        void UpdateAll();

        IRelationEditor CreateRelationEditor();
        IRelationEditor CreateSpatialRelationEditor();
    }
}
