/*
 * Kinds of reordering operation on a windowless component collection.
 */
using BriveVik.Common.Undo;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.UndoItems {
    public enum WindowlessComponentCollectionOp { MoveUp, MoveDown, MoveToEnd, MoveToBegin, MoveChildTo }
}
