/*
 * Describes one join between two source items: the key column on each side, the join mode and the
 * index type for each side. The constructor looks up both key columns in the join's data source,
 * switches both sides to LTKeyComparerIndex when JoinedDataSource says so, and stores the
 * innermost column names. Normalize turns a right join into the equivalent left join by swapping
 * the sides.
 */
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Specialized;
using System;
using System.Diagnostics;
using BriveVik.Data.Common.Indexing;

namespace BriveVik.Data.Common.Views.Editors
{
    [DebuggerDisplay("Relation: Left:{Left.DataSourceCaption} -> Right:{Right.DataSourceCaption} Type:{Type}")]
    public class Relation
    {
        public Relation()
        {
        }

        /// <summary>
        /// Throws InvalidOperationException when the join yields no data source, and a formatted
        /// error naming both source captions when either key column lookup returns null.
        /// </summary>
        public Relation(SourceItem left, SourceItem right, JoinViewItem join, JoinMode type, Type leftIndexType, Type rightIndexType)
        {
            LeftIndexType = leftIndexType;
            RightIndexType = rightIndexType;

            Left = left;
            Right = right;
            IDataSource leftConnection = join.GetIDataSource();
            if (leftConnection == null)
                throw new InvalidOperationException();
            Column leftKeyColumn = leftConnection.Columns[join.OuterLeftKeyColumnName];
            Column rightKeyColumn = leftConnection.Columns[join.OuterRightKeyColumnName];
            if ((leftKeyColumn == null) || (rightKeyColumn == null))
                throw new Exception(string.Format(ViewEditorResources.ErrInvalidConnection, left.DataSourceCaption, right.DataSourceCaption));
            // Both sides then share one index type, which overrides the types passed in.
            if (JoinedDataSource.ShouldDefaultToLTKeyComparer(leftKeyColumn, rightKeyColumn, LeftIndexType, RightIndexType))
            {
                LeftIndexType = typeof(LTKeyComparerIndex);
                RightIndexType = LeftIndexType;
            }
            // The innermost names are stored, not the outer join names used for the lookup.
            LeftKeyColumnName = leftKeyColumn.InnerMostColumnName;
            RightKeyColumnName = rightKeyColumn.InnerMostColumnName;
            Type = type;
        }

        public SourceItem Left { get; set; }
        public SourceItem Right { get; set; }

        public string LeftKeyColumnName { get; set; }
        public string RightKeyColumnName { get; set; }
        public JoinMode Type { get; set; }
        public Type LeftIndexType { get; set; }
        public Type RightIndexType { get; set; }

        /// <summary>
        /// Afterwards Type is never Right. For example, Right with Left=A and Right=B becomes Left
        /// with Left=B and Right=A, with key names and index types swapped the same way.
        /// </summary>
        public void Normalize()
        {
            if (Type == JoinMode.Right)
            {
                var help = Left;
                var help2 = Right;
                var help3 = LeftKeyColumnName;
                var help4 = RightKeyColumnName;
                var help5 = LeftIndexType;
                var help6 = RightIndexType;
                Left = help2;
                LeftKeyColumnName = help4;
                LeftIndexType = help6;
                Right = help;
                RightKeyColumnName = help3;
                RightIndexType = help5;
                Type = JoinMode.Left;
            }
        }
    }
}
