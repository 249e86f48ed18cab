using System;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	/// <summary>
	/// Names the kind of an <see cref="ILegendDescription"/> (for example "LegendEntryList" or
	/// "ClassificationDescription"). Two types are equal when their names are equal, so each
	/// description class can hold its type in a static field and builders compare against it.
	/// </summary>
	[Serializable]
	public sealed class DescriptionType : IEquatable<DescriptionType>
	{
		/// <summary>
		/// Returned by sources that cannot deliver a description.
		/// </summary>
		public static readonly DescriptionType Invalid = new DescriptionType("Invalid");

		public DescriptionType(string name)
		{
			Name = name ?? throw new ArgumentNullException(nameof(name));
		}

		public string Name { get; }

		public bool Equals(DescriptionType other)
		{
			if (ReferenceEquals(other, null))
				return false;
			return string.Equals(Name, other.Name, StringComparison.Ordinal);
		}

		public override bool Equals(object obj) => Equals(obj as DescriptionType);

		public override int GetHashCode() => Name.GetHashCode();

		public override string ToString() => Name;

		public static bool operator ==(DescriptionType a, DescriptionType b)
		{
			if (ReferenceEquals(a, b))
				return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				return false;
			return a.Equals(b);
		}

		public static bool operator !=(DescriptionType a, DescriptionType b) => !(a == b);
	}
}
