/*
 * Wraps a legend component for COM clients, converting header text, fonts, colours and spacing
 * between GDI types and the Lt drawing types through ToGDI and FromGDI. The same Component is
 * viewed both as a LegendComponent and as a HeaderedGrid, so both casts must succeed on it. Master
 * resolves the legend's provider to a wrapper on the sheet that holds it. GetJson hands off to a
 * shared helper, and ApplyTheme adds grid-resize and header-font handling around the base theming.
 */
using System.Collections.Generic;
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using Easymap.AddIn.COM;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using Internal;
	using Lt.Drawing.Winforms;
	using Lt.WindowlessComponents.Theming;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(ILegend))]
	[ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
	public class Legend : Common.WindowlessComponent, ILegend, Common.IGetJson
	{
		internal Legend() { }

		internal Lt.WindowlessComponents.Special.Predefined.Legends.LegendComponent EMLegend
		{
			get { return (Lt.WindowlessComponents.Special.Predefined.Legends.LegendComponent)Component; }
		}
		/// <summary>
		/// The same object as EMLegend, cast to the grid type so ApplyTheme can change how it
		/// resizes.
		/// </summary>
		internal Lt.WindowlessComponents.Special.Predefined.HeaderedGrid Grid
		{
			get { return (Lt.WindowlessComponents.Special.Predefined.HeaderedGrid)Component; }
		}

		///<inheritdoc/>
		public string HeaderText
		{
			get
			{
				return EMLegend.Header;
			}
			set
			{
				EMLegend.Header = value;
			}
		}

		///<inheritdoc/>
		public Common.Graphics.cFont HeaderFont
		{
			get
			{
				return (Common.Graphics.cFont)EMLegend.FontHeader.ToGDI();
			}
			set
			{
				EMLegend.FontHeader = ((System.Drawing.Font)value).FromGDI();
			}
		}

		///<inheritdoc/>
		public System.Drawing.Color HeaderColor
		{
			get
			{
				return EMLegend.ColorHeader.ToGDI();
			}
			set
			{
				EMLegend.ColorHeader = value.FromGDI();
			}
		}

		///<inheritdoc/>
		public float LineSpacing
		{
			get
			{
				return EMLegend.LineSpacing;
			}
			set
			{
				EMLegend.LineSpacing = value;
			}
		}

		///<inheritdoc/>
		public Common.Graphics.cFont Font
		{
			get
			{
				return (Common.Graphics.cFont)EMLegend.Font.ToGDI();
			}
			set
			{
				EMLegend.Font = ((System.Drawing.Font)value).FromGDI();
			}
		}

		/// <summary>
		/// Read-only: the provider is cast to a windowless component to find its sheet, then
		/// wrapped through the shared Creator.
		/// </summary>
		public Common.WindowlessComponent Master
		{
			get
			{
				return (Common.WindowlessComponent)Common.Creator.Current.CreateWrapper(EMLegend.LegendProvider, Common.Creator.Current.FindSheetForWindowlessComponent(Document, (Lt.WindowlessComponents.WindowlessComponent)EMLegend.LegendProvider));
			}
		}

		Common.WindowlessComponentArray ILegend.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);

		public string GetJson(IDictionary<string, string> properties)
		{
			return GetJsonHelper.GetJson(EMLegend, properties);
		}

		protected override void ApplyTheme(IDictionary<string, string> properties, Lt.WindowlessComponents.Theming.ThemingArgs args)
		{
			// When the theme sets a body font, the grid is switched to clipping before base
			// theming applies that font.
			if(properties.ContainsKey("Font"))
				Grid.ResizeBehaviour = Lt.WindowlessComponents.Special.Predefined.ResizeBehaviours.Clip;
			base.ApplyTheme(properties, args);

			// The header font is handled here after base theming: the theme string is parsed with
			// the invariant converter and applied to the settings only if the result is an Lt
			// Font.
			if(properties.TryGetValue("HeaderFont", out string headerFontTheme))
			{
				var converter = new Lt.Drawing.FontConverter();
				if(converter.ConvertFromInvariantString(headerFontTheme) is Lt.Drawing.Font headerFont)
					args.Settings.SetHeaderFont(headerFont);
			}
		}
	}
}
