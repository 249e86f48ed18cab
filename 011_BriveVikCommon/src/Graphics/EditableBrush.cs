/*
 * Wraps a Brush so that it can be compared and converted to text and numbers like a simple value.
 * Implicit conversions move between Brush and EditableBrush and map null to null. Ordering uses
 * CommonBrushComparer.Instance and equality uses CommonBrush.Equals. The numeric IConvertible
 * members all derive from one representative color of the wrapped brush.
 */
using System;

using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics
{
	public class EditableBrush : IComparable, IComparable<EditableBrush>, IConvertible
	{
		/// <summary>
		/// The wrapped brush. It is null after the parameterless constructor, in which case the
		/// conversions work from a transparent color.
		/// </summary>
		Brush br;
		#region Constructors
		public EditableBrush() { }
		public EditableBrush(Brush br)
		{
			this.br = br;
		}
		#endregion//Constructors

		public static implicit operator Brush(EditableBrush eb)
		{
			if (eb == null) return null;
			else return eb.br;
		}
		public static implicit operator EditableBrush(Brush br)
		{
			if (br == null) return null;
			else return new EditableBrush(br);
		}

		public override bool Equals(object obj)
		{
			EditableBrush other = obj as EditableBrush;
			if (other == null) return false;
			// A wrapper equals only another EditableBrush; the content comparison is done by
			// CommonBrush.Equals on the wrapped brushes.
			return CommonBrush.Equals(br, other.br);
		}

		public override int GetHashCode()
		{
			if (br != null) return br.GetHashCode();
			return 0;
		}

		public override string ToString()
		{
			return EditableBrushRGBTypeConverter.Instance.ConvertToString(this, false);
		}

		#region IComparable Members

		public int CompareTo(EditableBrush other)
		{
			// this passes through the implicit conversion to Brush. A null other becomes a null
			// brush, which the comparer sorts first, so the result is 1.
			return CommonBrushComparer.Instance.Compare(this, other);
		}
		public int CompareTo(object obj)
		{
			// An obj that is not an EditableBrush makes the cast throw InvalidCastException; null
			// passes through and sorts first.
			return CommonBrushComparer.Instance.Compare(this, (EditableBrush)obj);
		}

		#endregion

		Color GetColor()
		{
			if (br == null)
				return Color.Transparent;
			else
				return CommonBrush.GetRepresentativeColor(br);
		}


		#region IConvertible Members

		TypeCode IConvertible.GetTypeCode()
		{
			return Type.GetTypeCode(typeof(EditableBrush));
		}

		bool IConvertible.ToBoolean(IFormatProvider provider)
		{
			// True when the representative color has any opacity, so a null brush (transparent)
			// gives false.
			return this.GetColor().A > 0;
		}

		byte IConvertible.ToByte(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		char IConvertible.ToChar(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			return (decimal)this.GetColor().ToArgb();
		}

		double IConvertible.ToDouble(IFormatProvider provider)
		{
			// Returns the hue in degrees, from 0 up to 360, not a packed color value.
			return this.GetColor().GetHue();
		}

		short IConvertible.ToInt16(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		int IConvertible.ToInt32(IFormatProvider provider)
		{
			return this.GetColor().ToArgb();
		}

		long IConvertible.ToInt64(IFormatProvider provider)
		{
			return this.GetColor().ToArgb();
		}

		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		float IConvertible.ToSingle(IFormatProvider provider)
		{
			return this.GetColor().GetHue();
		}

		string IConvertible.ToString(IFormatProvider provider)
		{
			return EditableBrushRGBTypeConverter.Instance.ConvertToString(this, false);
		}

		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			// Only string, int, ulong, bool, EditableBrush and Brush targets are handled. The
			// Brush case returns the wrapped brush itself, which may be null.
			if (conversionType == typeof(string)) return ((IConvertible)this).ToString(provider);
			if (conversionType == typeof(int)) return ((IConvertible)this).ToInt32(provider);
			if (conversionType == typeof(ulong)) return ((IConvertible)this).ToUInt64(provider);
			if (conversionType == typeof(bool)) return ((IConvertible)this).ToBoolean(provider);
			if (conversionType == typeof(EditableBrush)) return this;
			if (conversionType == typeof(Brush)) return br;

			throw new NotImplementedException();
		}

		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			throw new NotImplementedException();
		}

		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			return (uint)this.GetColor().ToArgb();
		}

		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			// Casting through uint keeps the ARGB bits unsigned. Opaque white is -1 as an int and
			// becomes 4294967295, instead of sign-extending to the 64-bit maximum.
			return (ulong)(uint)this.GetColor().ToArgb();
		}

		#endregion
	}
}
