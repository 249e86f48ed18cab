using System;


using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;



using System.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers.Exceptions;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Physical.Refx;
using BriveVik.Projection;

using System.Globalization;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
	internal static class AspectFilteredHelper
	{
		/// <summary>Kennzeichnung eines Aspekts in Ebenen-IDs.</summary>
		static string AspectMarker = "Partial:";

		[SuppressMessage("Minor Bug", "S3257:Declarations and initializations should be as concise as possible", Justification = "<Pending>")]

		/// <summary>
		/// Ermittelt die Ebene aus einem (möglicherweise) um Inhaltsfilterinformation geschmückten String.
		/// </summary>
		/// <param name="layerNameSpecified">Die auszuwertende Ebenen-ID.</param>
		/// <returns>Die gefundene Ebene oder 0.</returns>
		public static ushort GetLayerFromPartialLayerID(string layerNameSpecified)
		{

			// Matches "Partial:<layer>,<aspect>" anywhere in the string; only the layer number is
			// returned, and 0 means no marker was found.
			var s = AspectMarker + @"(\d+),(\d+)";
			Regex rx = new Regex(s);
			var m = rx.Match(layerNameSpecified);
			if (m.Success)
			{
				// ushort.Parse throws for numbers above 65535 even though the regex matched.
				var layerFound = ushort.Parse(m.Groups[1].Value);
				return layerFound;
			}
			return 0;


		}

		/// <summary>
		/// Bildet einen Layer-ID auf der Basis physischer Charakteristiken und einem Aspekt (Farbzuordnung usw. o. Grenzen o. andere).
		/// </summary>
		/// <param name="grenztyp">Der Grenztyp der Ebene.</param>
		/// <param name="aspect">Der darzustellende Aspekt.</param>
		/// <returns>Die erzeugte ID.</returns>
		public static string GetPhysicalLayerID(ushort grenztyp, PhysicalLayerAspects aspect)
		{
			if (aspect == PhysicalLayerAspects.Undefined)
			{
				return grenztyp.ToString();
			}
			else
			{
				// Produces the format parsed by GetLayerFromPartialLayerID. Example: grenztyp 3
				// with aspect value 2 gives "Partial:3,2".
				return String.Format("{0}{1},{2}", AspectMarker, grenztyp, (int)aspect);
			}
		}


		public static string GetPhysicalLayerName(string ebeneName, CultureInfo ci, PhysicalLayerAspects aspect)
		{
			if (aspect == PhysicalLayerAspects.Undefined)
			{
				return ebeneName;
			}

			try
			{
				// Any failure while localizing the aspect falls back to the bare layer name.
				var pc = (TypeConverter)PhysicalLayerAspectsConverter.GetLocalizedInstance(ci);
				return String.Format("{0} - {1}", ebeneName, pc.ConvertToString(aspect));
			}
			catch
			{
				return ebeneName;
			}
		}
	}
}
