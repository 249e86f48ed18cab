/*
 * Supplies a hidden row-state column for an aggregated data source. The value it shows for a group
 * row is merged from the row states of the source rows in that group. Its property descriptor
 * hands out one reusable AggregatedRowState object and points it at the requested row before each
 * read or write. Reading finds the row's group key in AggregateIndexKeys, fetches the member
 * indices from AggregateIndex and merges each member's state. Writing pushes the value down to
 * every member.
 */
using System;
using System.ComponentModel;
using BriveVik.Data.Common.Aggregation;
using BriveVik.Data.Common.Columns.RowState;

namespace BriveVik.Data.Common.Specialized
{
#pragma warning disable SA1402 // File may only contain a single type
    public class AggregatedRowStateColumn : AggregatedColumn
    {
        public AggregatedRowStateColumn()
        {
        }

        /// <summary>
        /// InnerColumnName is set to the standard row-state column name, which is the key
        /// GetBasePropertyDescriptor later uses to find the inner descriptor.
        /// </summary>
        public AggregatedRowStateColumn(DataSourceBase dataSource)
        {
            DataSource = dataSource;
            InnerColumnName = Columns.RowState.RowStateColumn.RowStateColumnName;
            InitDefaults();
        }

        /// <summary>
        /// ReadOnly stays false so the hidden, invisible column can still receive SetValue calls
        /// that set the state of whole groups.
        /// </summary>
        protected override void InitDefaults()
        {
            base.InitDefaults();
            HasIdentity = true;
            HasSettings = true;

            Hidden = true;
            Visible = false;
            ReadOnly = false;
            Name = Columns.RowState.RowStateColumn.RowStateColumnName;
            Caption = Name;
        }

        public override bool IsInfrastructureColumn
        {
            get
            {
                return true;
            }
        }

        protected override ColumnPropertyDescriptor CreatePropertyDescriptor()
        {
            return new AggregatedRowStateColumnPropertyDescriptor(this);
        }

        protected class AggregatedRowStateColumnPropertyDescriptor : ColumnPropertyDescriptor
        {
            /// <summary>
            /// One instance serves all rows. Every GetValue or SetValue rewrites its CurrentRow, so
            /// a returned object reflects whichever row was requested last.
            /// </summary>
            private AggregatedRowState _RowState;

            public AggregatedRowStateColumnPropertyDescriptor(AggregatedRowStateColumn column)
            : base(column, typeof(RowState))
            {
                _RowState = new AggregatedRowState(this);
            }

            /// <summary>
            /// The component argument is ignored. The descriptor found under the inner column name
            /// is cached, but a null result is not cached, so the lookup repeats on the next call.
            /// </summary>
            public override PropertyDescriptor GetBasePropertyDescriptor(object component)
            {
                if (m_BasePropertyDescriptor == null)
                {
                    PropertyDescriptorCollection coll = InternalPropertyDescriptors;
                    m_BasePropertyDescriptor = coll[this.Column.InnerColumnName];
                }

                return m_BasePropertyDescriptor;
            }

            public AggregatedRowStateColumn RowStateColumn
            {
                get
                {
                    return (AggregatedRowStateColumn)this.Column;
                }
            }

            /// <summary>
            /// Returns the shared state object, not a snapshot, so a caller that keeps it will see
            /// it move to the next requested row.
            /// </summary>
            public override object GetValue(object component)
            {
                _RowState.CurrentRow = component;
                return _RowState;
            }

            public override void SetValue(object component, object value)
            {
                _RowState.CurrentRow = component;
                _RowState.SetRowState((RowStateValue)value);
            }

            protected class AggregatedRowState : RowState
            {
                protected AggregatedRowStateColumnPropertyDescriptor _PropertyDescriptor;

                public AggregatedRowState(AggregatedRowStateColumnPropertyDescriptor pd)
                    : base()
                {
                    _PropertyDescriptor = pd;
                }

                /// <summary>
                /// Each missing piece yields False: no inner descriptor, no group key for this row,
                /// or an empty group. The first member whose value is a RowState sets the result.
                /// After that, a member whose state is True or has underlying value 0, and which
                /// differs from the current result, turns the result into Tri. Example: members
                /// False then True give False after the first member, then Tri because True
                /// differs.
                /// </summary>
                public override BriveVik.Data.Common.Columns.RowState.RowStateValue GetRowState(BriveVik.Data.Common.Columns.RowState.RowStateType state)
                {
                    RowStateValue rd = new RowStateValue(state, TriState.False);

                    PropertyDescriptor pd = _PropertyDescriptor.GetBasePropertyDescriptor(null);
                    if (pd == null)
                    {
                        return new RowStateValue(state, TriState.False);
                    }

                    // The row's position selects its group key, and a null key means the row
                    // belongs to no group.
                    int index = _PropertyDescriptor.Column.InternalRowIndexFromRow(this.CurrentRow);
                    string indexString = ((AggregatedDataSource)_PropertyDescriptor.Column.DataSource).AggregateIndexKeys[index];
                    if (indexString == null)
                    {
                        return new RowStateValue(state, TriState.False);
                    }

                    BriveVik.Data.Common.Indexing.GroupingElement ge = ((AggregatedDataSource)_PropertyDescriptor.Column.DataSource).AggregateIndex.GetAll(indexString);
                    if (ge == null || ge.Values.IsEmpty())
                    {
                        return new RowStateValue(state, TriState.False);
                    }

                    // Always initialize with true because of "Or" logic
                    BriveVik.Data.Common.Columns.RowState.RowStateValue tmpVal;
                    tmpVal = new BriveVik.Data.Common.Columns.RowState.RowStateValue(state, TriState.True);

                    bool firstTime = true;
                    foreach (var i in (ge).Values)
                    {
                        // Members whose inner value is not a RowState are skipped and leave the
                        // result unchanged.
                        object o = pd.GetValue(_PropertyDescriptor.Column.InternalRow(i));
                        if (o is RowState)
                        {
                            BriveVik.Data.Common.Columns.RowState.RowStateValue rsv = ((RowState)o).GetRowState(state);

                            if (firstTime)
                            {
                                // The first member's value becomes the baseline that later members
                                // are compared against.
                                rd = tmpVal = rsv;
                                firstTime = false;
                            }

                            if (rsv.State == TriState.True || (int)rsv.State == 0)
                            {
                                if (rd != (TriState)rsv)
                                {
                                    rd = new BriveVik.Data.Common.Columns.RowState.RowStateValue(state, TriState.Tri);
                                }
                            }
                        }
                    }

                    return rd;
                }

                /// <summary>
                /// Writes the value to every member of the row's group in index order. A null
                /// value, a missing descriptor or a missing group leaves all members unchanged.
                /// </summary>
                public override void SetRowState(RowStateValue value)
                {
                    PropertyDescriptor pd = _PropertyDescriptor.GetBasePropertyDescriptor(null);
                    if (pd == null || value == null)
                    {
                        return;
                    }

                    int index = _PropertyDescriptor.Column.InternalRowIndexFromRow(this.CurrentRow);
                    string indexString = ((AggregatedDataSource)_PropertyDescriptor.Column.DataSource).AggregateIndexKeys[index];
                    if (indexString == null)
                    {
                        return;
                    }

                    BriveVik.Data.Common.Indexing.GroupingElement ge = ((AggregatedDataSource)_PropertyDescriptor.Column.DataSource).AggregateIndex.GetAll(indexString);
                    if (ge == null || ge.Values.IsEmpty())
                    {
                        return;
                    }

                    bool changeToAdd = false;
                    // A value whose mode has underlying value zero is applied as given only to the
                    // first member. From then on the same object is switched to Add, so the
                    // caller's value is left in Add mode afterwards.
                    if ((int)value.Mode == 0)
                    {
                        changeToAdd = true;
                    }

                    foreach (var i in (ge).Values)
                    {
                        object o = pd.GetValue(_PropertyDescriptor.Column.InternalRow(i));
                        if (o is RowState)
                        {
                            ((RowState)o).SetRowState(value);
                        }

                        // At first call Set the Mode to Add because the Mode in Value was very probably set to Clear
                        if (changeToAdd)
                        {
                            changeToAdd = false;
                            value.Mode = BriveVik.Data.Common.Columns.RowState.RowStateMode.Add;
                        }
                    }
                }
            }
        }
    }
#pragma warning restore SA1402 // File may only contain a single type
}
