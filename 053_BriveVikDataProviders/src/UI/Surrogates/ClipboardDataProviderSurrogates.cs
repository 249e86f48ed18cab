/*
 * Shows a clipboard data provider's import settings in the property grid as read-only values. Each
 * getter reads the provider directly, so the grid always shows current values and nothing is
 * staged or committed. Separator and number format are turned into display text.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Providers.ClipboardDataProvider;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;

namespace BriveVik.Data.Providers.UI.Surrogates
{
	/// <summary>
	/// This class overrides neither commit nor the modification check, so the base versions apply:
	/// Commit returns true and HasModifications returns false.
	/// </summary>
	[DefaultResourceClass("BriveVik.Data.Providers.Properties.Resources")]
	class ClipboardDataProviderSurrogates : ProviderBaseSurrogate
	{
		#region Private Fields

		ClipboardDataProvider.ClipboardDataProvider m_Provider;

		#endregion Private Fields

		#region Static Constructor

		static ClipboardDataProviderSurrogates()
		{
		    // Registration happens before the first instance is used, because this is a static
		    // constructor.
		    LtPropertySpecTypeDescriptionProvider.Register(typeof(ClipboardDataProviderSurrogates));
		}

		#endregion Static Constructor

		#region Internal Constructors

		internal ClipboardDataProviderSurrogates(ClipboardDataProvider.ClipboardDataProvider provider)
			: base(provider)
		{
			m_Provider = provider;
		}

		#endregion Internal Constructors




		#region Public Properties

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("UseColHeaders", Order=103)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public Boolean AutoDetectColumnHeaders
		{
			get { return m_Provider.AutoDetectColumnHeaders; }
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("SkipRows", Order=104)]
		public Int32 SkipRows
		{
			// This maps to the provider's SkipRowCount, the number of leading rows skipped.
			get { return m_Provider.SkipRowCount; }
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Trennzeichen", Order=105)]
		public String Trennzeichen
		{
			get
			{
				// A tab separator is shown as the localized Tabulator text. Any other character is
				// shown as itself, so ';' becomes ";".
				if (m_Provider.SeperatorChar == '\t')
				{
					return Properties.Resources.Tabulator;
				}
				return m_Provider.SeperatorChar.ToString();
			}
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Textbegrenzungszeichen", Order=106)]
		public Char Textbegrenzungszeichen
		{
			get { return m_Provider.TextDelimiterChar; }
		}

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Zahlenformat", Order=107)]
		public String Zahlenformat
		{
			get
			{
				// Returns null when the provider has no culture set; otherwise it returns the
				// culture's DisplayName.
				if (m_Provider.CultureInfo != null)
				{
					return m_Provider.CultureInfo.DisplayName;
				}
				return null;
			}
		}

		#endregion Public Properties
	}
}
