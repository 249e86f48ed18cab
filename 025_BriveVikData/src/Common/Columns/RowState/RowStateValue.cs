namespace BriveVik.Data.Common.Columns.RowState
{
	/// <summary>
	/// Ein einzelner Zeilenzustand: welcher Zustand (Type), sein Wert (State) und wie er beim Setzen
	/// mit den bestehenden Zuständen verrechnet wird (Mode).
	/// </summary>
	public class RowStateValue
	{
		public RowStateValue()
		{
		}

		public RowStateValue(RowStateType type, TriState state)
		{
			Type = type;
			State = state;
		}

		public RowStateValue(RowStateType type, TriState state, RowStateMode mode)
			: this(type, state)
		{
			Mode = mode;
		}

		public RowStateType Type { get; set; }

		public TriState State { get; set; }

		public RowStateMode Mode { get; set; }

		/// <summary>
		/// Zusatztext zum Zustand, z.B. die Meldung eines Fehlerzustands.
		/// </summary>
		public string Extra { get; set; }

		public static RowStateValue False(RowStateType type)
		{
			return new RowStateValue(type, TriState.False);
		}

		public static RowStateValue True(RowStateType type)
		{
			return new RowStateValue(type, TriState.True);
		}

		public static RowStateValue Tri(RowStateType type)
		{
			return new RowStateValue(type, TriState.Tri);
		}

		/// <summary>
		/// Ein fehlender Zustand gilt als False.
		/// </summary>
		public static explicit operator TriState(RowStateValue value)
		{
			return value == null ? TriState.False : value.State;
		}

		public static bool operator ==(RowStateValue value, TriState state)
		{
			return (TriState)value == state;
		}

		public static bool operator !=(RowStateValue value, TriState state)
		{
			return (TriState)value != state;
		}

		public override bool Equals(object obj)
		{
			var other = obj as RowStateValue;
			if (other == null)
				return false;
			return other.Type == Type && other.State == State && other.Mode == Mode;
		}

		public override int GetHashCode()
		{
			return ((int)Type * 31 + (int)State) * 31 + (int)Mode;
		}

		public override string ToString()
		{
			return string.Format("{0}={1} ({2})", Type, State, Mode);
		}
	}
}
