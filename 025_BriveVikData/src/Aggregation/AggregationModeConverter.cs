using BriveVik.Common.TypeConverter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Data.Aggregation
{
  /// <summary>
  /// Bereitstellung der Konvertierung für Aggregation Modes
  /// </summary>
  public class AggregationModeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
  {
	/// <summary>
	/// Instance is created once when the type is initialized. The public constructor can still
	/// create further converters.
	/// </summary>
	static AggregationModeConverter()
	{
	  Instance = new AggregationModeConverter();
	}

	static IEnumerable<AggregationMode> GetAggregationModes()
	{
		return Enum.GetValues(typeof(AggregationMode)).Cast<AggregationMode>();
	}

	/// <summary>
	/// The hidden values keep their text but stay out of the lists.
	/// </summary>
	public override StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
	{
		return new StandardValuesCollection(base.GetStandardValues(context).Cast<object>()
			.Where((v, i) => !typeof(AggregationMode).GetField(m_Values[i].ToString()).IsDefined(typeof(System.ComponentModel.BrowsableAttribute), false)).ToArray());
	}


    /// <summary>
    /// Yields one caption per enum value, in the same order as GetAggregationModes, so values and
    /// captions line up by position. A null description becomes an empty string.
    /// </summary>
    static IEnumerable<string> GetAggregationModeCaptions()
    {
      foreach (AggregationMode aggMode in GetAggregationModes())
      {
        IAggregationMode ia = AggregationModeProvider.GetAggregationModeObject(aggMode);
        string caption = ia?.Description;
        if (caption == null)
          caption = string.Empty;

        yield return caption;
      }
    }

		/// <summary>
		/// Cstr.
		/// </summary>
		public AggregationModeConverter()
			: base(GetAggregationModes().Cast<object>().ToArray(), GetAggregationModeCaptions().ToArray())
		{
		}

		/// <summary>
		/// gibt die statische Instanz des Konverters zurück.
		/// </summary>
		public static AggregationModeConverter Instance { get; private set; }
	}
}
