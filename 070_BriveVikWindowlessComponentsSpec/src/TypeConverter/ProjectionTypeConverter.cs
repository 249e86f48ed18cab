/*
 * Turns a Projection value into a display string and hands every other non-null value to the base
 * string conversion. It clones the projection's source parameter table and adds a no_defs entry if
 * none is present. It then compares the clone with each predefined projection, and a match yields
 * that projection's key. Without a match it shows the basic projection name followed by the
 * parameter string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using BriveVik.Common.Strings;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.TypeConverter
{
	#region ProjectionTypeConverter

	public class ProjectionTypeConverter : System.ComponentModel.StringConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value == null)
			{
				// A null value, or a projection without a source table, gives the resource text
				// for no coordinate system set.
				return Properties.Resources.KeinKoordinatensystemGesetzt;
			}
			if (false == value is Projection.Projection)
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
            
			Projection.Projection p = value as Projection.Projection;

			if (p == null) 
            {
                return Properties.Resources.KeinKoordinatensystemGesetzt;
            }

			Hashtable srcLayerProj = p.Source;

			// no_defs-Eintrag erzeugen wenn nicht vorhanden. Nur zu Vergleichszwecken, nicht ins Projekt übernehmen!
			if(srcLayerProj == null) 
			{
				return Properties.Resources.KeinKoordinatensystemGesetzt;
			}
			// The clone keeps the added no_defs entry out of the projection's own table, and the
			// fallback text uses that unmodified table.
			Hashtable srcLayerProjWithoutDefinitions = (Hashtable)srcLayerProj.Clone();
			if (false == srcLayerProjWithoutDefinitions.ContainsKey("no_defs"))
			{
				srcLayerProjWithoutDefinitions["no_defs"] = string.Empty;
			}

			//Vorgefertigte Projektionen abgleichen und passende auswählen
			Dictionary<string, Hashtable> projectionItems = Projection.Projection.PredefinedProjections;

			string keyOfPre = null;
			try
			{
				// The loop never stops early, so if several predefined projections match, the last
				// one enumerated wins.
				foreach (string item in projectionItems.Keys)
				{
					if (Projection.Projection.CheckEquivalent(projectionItems[item], srcLayerProjWithoutDefinitions))
					{
						keyOfPre = item;
					}
				}
			}
			catch
			{
				// Any exception from the comparison becomes the fixed text Unbekannt instead of
				// propagating.
				return "Unbekannt";
			}
            
			// This one predefined key is shown under the Gauss-Krüger zone 3 label instead of its
			// own name.
			if (keyOfPre == "Lutum+Tappert Koordinaten")
			{
				return "Gauss-Krüger Zone 3";
			}
			else if (keyOfPre != null)
			{
				return keyOfPre;
			}
			string basicName = BriveVik.Projection.Projection.GetBasicProjectionName(srcLayerProj);
			// An empty basic name is replaced by a fixed label before the parameters are appended
			// in parentheses.
			if (string.IsNullOrEmpty(basicName)) basicName = "Unbekanntes System";
			return string.Format("{0} ({1})", basicName, 
				ArgumentParser.StringRepresentation(srcLayerProj));
		}
	}
	#endregion
}
