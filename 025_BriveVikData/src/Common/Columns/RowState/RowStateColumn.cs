/*
 * Keeps per-row states of a data source in a hidden column whose only value is one StoredRowState
 * held by the column's property descriptor. GetValue and SetValue first point that shared object
 * at the row asked for, and states are then stored per underlying row in a weak table, so they
 * vanish with the row. Each change reaches the data source's ExtendedListChanged listeners through
 * FireRowStateChanged. Begin and End values bracket a batch and collapse it into one report with
 * row -1.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BriveVik.Data.Common.Columns.RowState
{
	/// <summary>
	/// Verborgene Infrastrukturspalte mit den Zeilenzuständen (markiert, hervorgehoben, sichtbar ...)
	/// einer Datenquelle. Die Zustände werden hier je Zeile gehalten; abgeleitete Spalten können sie
	/// anderswo ablegen, indem sie CreatePropertyDescriptor überschreiben.
	/// </summary>
	public class RowStateColumn : Column
	{
		public const string RowStateColumnName = "__RowState";

		public RowStateColumn()
		{
		}

		public RowStateColumn(DataSourceBase dataSource)
		{
			if (dataSource != null)
				DataSource = dataSource;
			InitDefaults();
		}

		protected override void InitDefaults()
		{
			base.InitDefaults();
			HasIdentity = true;
			HasSettings = true;
			Hidden = true;
			Visible = false;
			ReadOnly = false;
			Name = RowStateColumnName;
			Caption = Name;
		}

		public override bool IsInfrastructureColumn
		{
			get { return true; }
		}

		protected internal override PropertyDescriptor InnerPropertyDescriptor
		{
			get { return null; }
		}

		public override Column InnerColumn
		{
			get { return null; }
		}

		protected override ColumnPropertyDescriptor CreatePropertyDescriptor()
		{
			return new RowStateColumnPropertyDescriptor(this);
		}

		/// <summary>
		/// Meldet eine Zustandsänderung an die Zuhörer der Datenquelle.
		/// </summary>
		protected internal void FireRowStateChanged(RowStateChangedType changeType, int rowIndex)
		{
			if (DataSource == null)
				return;
			DataSource.FireExtendedListChanged(new RowStateExtendedListChangedEventArgs(changeType, rowIndex));
		}

		internal static RowStateChangedType ChangedTypeOf(RowStateType type)
		{
			// Highlight and Visible get their own change types; every other state type is reported
			// as a selection change.
			switch (type)
			{
				case RowStateType.Highlight:
					return RowStateChangedType.HighlightChanged;
				case RowStateType.Visible:
					return RowStateChangedType.VisibleChanged;
				default:
					return RowStateChangedType.SelectionChanged;
			}
		}

		protected class RowStateColumnPropertyDescriptor : ColumnPropertyDescriptor
		{
			private readonly StoredRowState _RowState;

			public RowStateColumnPropertyDescriptor(RowStateColumn column)
				: base(column, typeof(RowState))
			{
				_RowState = new StoredRowState(this);
			}

			public RowStateColumn RowStateColumn
			{
				get { return (RowStateColumn)Column; }
			}

			/// <summary>
			/// One shared instance is returned for every row, with CurrentRow moved to the row asked
			/// for, so a caller must read it before the next GetValue.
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

			internal object BaseRow(object component)
			{
				// States are keyed by the base component when GetBaseComponent yields one, so
				// different wrappers around the same underlying row share one set of states.
				return component == null ? null : (GetBaseComponent(component) ?? component);
			}

			internal int OuterIndex(object component)
			{
				return component == null ? -1 : RowIndexFormRow(component);
			}
		}

		/// <summary>
		/// Hält die Zustände je Zeile. Begin und End klammern mehrere Änderungen zu einer Meldung.
		/// </summary>
		protected class StoredRowState : RowState
		{
			private readonly RowStateColumnPropertyDescriptor _PropertyDescriptor;
			private ConditionalWeakTable<object, Dictionary<RowStateType, TriState>> _States = new ConditionalWeakTable<object, Dictionary<RowStateType, TriState>>();
			/// <summary>
			/// Records each row that got a state dictionary, because Replace must visit every such
			/// row; entries whose row was collected are pruned in LiveRows.
			/// </summary>
			private readonly List<System.WeakReference> _Rows = new List<System.WeakReference>();
			/// <summary>
			/// Nesting depth of Begin/End; _ChangedInUpdate and _LastChange note whether anything
			/// changed inside the batch and the type of the last change, the only type reported.
			/// </summary>
			private int _UpdateCount;
			private bool _ChangedInUpdate;
			private RowStateChangedType _LastChange;

			public StoredRowState(RowStateColumnPropertyDescriptor pd)
			{
				_PropertyDescriptor = pd;
			}

			public override RowStateValue GetRowState(RowStateType state)
			{
				var row = _PropertyDescriptor.BaseRow(CurrentRow);
				Dictionary<RowStateType, TriState> states;
				if (row == null || !_States.TryGetValue(row, out states))
					return RowStateValue.False(state);
				TriState value;
				if (!states.TryGetValue(state, out value))
					value = TriState.False;
				return new RowStateValue(state, value);
			}

			public override void SetRowState(RowStateValue value)
			{
				if (value == null)
					return;
				if (value.Type == RowStateType.Begin)
				{
					// Only the outermost Begin resets the change flag, and only the End that
					// brings the depth back to zero reports; a surplus End is ignored.
					if (_UpdateCount++ == 0)
						_ChangedInUpdate = false;
					return;
				}
				if (value.Type == RowStateType.End)
				{
					// Begin, a Highlight change on one row, a Visible change on another, then End:
					// one VisibleChanged report with row -1.
					if (_UpdateCount > 0 && --_UpdateCount == 0 && _ChangedInUpdate)
						Fire(_LastChange, -1);
					return;
				}

				var changeType = ChangedTypeOf(value.Type);
				var row = _PropertyDescriptor.BaseRow(CurrentRow);
				// Replace takes the state away from every other row first.
				if (value.Mode == RowStateMode.Replace)
				{
					foreach (var other in LiveRows())
					{
						if (ReferenceEquals(other, row))
							continue;
						// With no current row, Replace only clears the state elsewhere, and a real
						// change turns the report into ClearSelection whatever state type was
						// given; with a current row a selection change becomes SingleSelection.
						if (Write(other, value.Type, TriState.False) && row == null)
							changeType = RowStateChangedType.ClearSelection;
					}
					if (row != null && changeType == RowStateChangedType.SelectionChanged)
						changeType = RowStateChangedType.SingleSelection;
				}
				if (row != null)
				{
					var newState = value.State;
					if (value.Mode == RowStateMode.XOR)
					{
						var old = GetRowState(value.Type).State;
						// True only when exactly one of the stored and given states is True, Tri
						// counting as not True: stored True with given True gives False, stored
						// Tri with given True gives True.
						newState = (old == TriState.True) != (value.State == TriState.True) ? TriState.True : TriState.False;
					}
					Write(row, value.Type, newState);
				}
				// A report follows every such call, also when no stored value changed; a null
				// current row reports row -1.
				Fire(changeType, _PropertyDescriptor.OuterIndex(CurrentRow));
			}

			private bool Write(object row, RowStateType type, TriState state)
			{
				// The factory runs only on a row's first write, which is when the row joins _Rows.
				var states = _States.GetValue(row, r =>
				{
					_Rows.Add(new System.WeakReference(r));
					return new Dictionary<RowStateType, TriState>();
				});
				TriState old;
				if (!states.TryGetValue(type, out old))
					old = TriState.False;
				states[type] = state;
				return old != state;
			}

			private IEnumerable<object> LiveRows()
			{
				_Rows.RemoveAll(w => !w.IsAlive);
				// Iterates a copy, so _Rows can grow through Write while a caller is still walking
				// the sequence.
				foreach (var w in _Rows.ToArray())
				{
					var target = w.Target;
					if (target != null)
						yield return target;
				}
			}

			private void Fire(RowStateChangedType changeType, int rowIndex)
			{
				if (_UpdateCount > 0)
				{
					_ChangedInUpdate = true;
					_LastChange = changeType;
					return;
				}
				_PropertyDescriptor.RowStateColumn.FireRowStateChanged(changeType, rowIndex);
			}
		}
	}
}
