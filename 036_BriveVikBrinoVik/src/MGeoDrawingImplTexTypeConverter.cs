/*
 * Converts drawing back-end values to and from German display labels for a fixed drop-down list.
 * GetString maps each value to its label. ConvertFrom compares incoming text against those same
 * labels, so both directions stay in step, and ConvertTo formats with GetString directly.
 */
#define TRACE
#define DEBUG
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

namespace BriveVik.BrinoVik
{
public class MGeoDrawingImplTexTypeConverter : StringConverter
{
	private string GetString(MGeoDrawingImplTex dit)
	{
		return dit switch
		{
			MGeoDrawingImplTex.D2D_SOFTWARE => "Hohe Qualität", 
			MGeoDrawingImplTex.D2D_HARDWARE => "Hoche Qualität (Hardwarebeschleunigt)", 
			MGeoDrawingImplTex.GDIplus => "Hohe Qualität langsam", 
			_ => "Standard", 
		};
	}

	public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
	{
		// The ArrayList constructor copies the available back ends, so GDIplus is dropped from the
		// list shown without changing MGeographie's collection.
		ArrayList arrayList = new ArrayList(MGeographie.AvailableDrawingImplTexs);
		arrayList.Remove(MGeoDrawingImplTex.GDIplus);
		return new TypeConverter.StandardValuesCollection(arrayList);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
	{
		// Exclusive means only the listed values can be chosen; free text cannot be typed.
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		return sourceType == typeof(string);
	}

	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{
		// The value must not be null, because GetType is called on it. Any non-string input yields
		// GDI.
		if (value.GetType() != typeof(string))
		{
			return MGeoDrawingImplTex.GDI;
		}
		if (object.Equals(value, GetString(MGeoDrawingImplTex.D2D_SOFTWARE)))
		{
			return MGeoDrawingImplTex.D2D_SOFTWARE;
		}
		if (object.Equals(value, GetString(MGeoDrawingImplTex.D2D_HARDWARE)))
		{
			return MGeoDrawingImplTex.D2D_HARDWARE;
		}
		// GDIplus is hidden from the list, but its label still converts back to it.
		if (object.Equals(value, GetString(MGeoDrawingImplTex.GDIplus)))
		{
			return MGeoDrawingImplTex.GDIplus;
		}
		// Unmatched text, such as "Standard", falls back to GDI, the same default GetString uses.
		return MGeoDrawingImplTex.GDI;
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		if (value.GetType() == typeof(MGeoDrawingImplTex))
		{
			MGeoDrawingImplTex dit = (MGeoDrawingImplTex)value;
			return GetString(dit);
		}
		// Values of any other type are shown with the GDI label.
		return GetString(MGeoDrawingImplTex.GDI);
	}
}
}
