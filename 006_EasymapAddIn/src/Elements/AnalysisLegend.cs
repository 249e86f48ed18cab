/*
 * Exposes an analysis legend component to COM clients. It casts its wrapped component to the
 * legend and grid types and forwards header text, fonts, colour and line spacing, converting
 * between GDI and BriveVik drawing types. It also returns the source analysis as an add-in wrapper
 * and reads or writes the follow-visibility flag through the legend's visibility controller. The
 * theming override switches the grid to automatic resizing when a font is themed, runs the base
 * theming, and then applies a themed header font.
 */
using System;
using System.Runtime.InteropServices;

using Easymap.AddIn.Graph;

using BriveVik.Common;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Theming;
using System.Collections.Generic;
using BriveVik.Maps.Analysis.LegendComponents.PropertyPages;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;
using Easymap.AddIn.Analyse;
using Easymap.AddIn.Elements.Internal;


namespace Easymap.AddIn.Elements
{
   /// <summary>
   /// Analysis legend.
   /// </summary>
   [ComVisible(true)]
   [ComDefaultInterface(typeof(AddIn.COM.IAnalysisLegend))]
   [ClassInterface(ClassInterfaceType.None)]
   [ComSourceInterfaces(typeof(AddIn.COM.WindowlessComponentEvents), typeof(AddIn.COM.LTComponentEvents))]
   public class AnalysisLegend : Common.WindowlessComponent, AddIn.COM.IAnalysisLegend, Common.IGetJson
   {
      /// <summary>
      /// Only code inside this assembly can create instances.
      /// </summary>
      internal AnalysisLegend()
      {
      }

      /// <summary>
      /// EMLegend and Grid both cast the same Component, so the wrapped component has to be both an
      /// AnalysisLegendComponent and a HeaderedGrid, or the getters throw InvalidCastException.
      /// </summary>
      internal AnalysisLegendComponent EMLegend
      {
         get
         {
            return (AnalysisLegendComponent)Component;
         }
      }


      internal HeaderedGrid Grid
      {
         get
         {
            return (HeaderedGrid)Component;
         }
      }

      /// <summary>
      /// Die Analysis, aus der die Legende die Legendeninformationen holt.
      /// </summary>
      public AddIn.Analyse.Analysis Analysis
      {
         get
         {
            // A null EMLegend passes the interface cast, so this check returns null both when
            // there is no component and when the legend has no analysis.
            IAnalysisBasedLegend analysisLegend = (IAnalysisBasedLegend)EMLegend;
            if (analysisLegend != null && analysisLegend.Analyse != null)
            {
               // The internal analysis is wrapped for the owning Document; the as-cast gives null
               // if the created wrapper is of another type.
               return Common.Creator.Current.CreateWrapper(analysisLegend.Analyse, Document) as AddIn.Analyse.Analysis;
            }

            return null;
         }
      }

      /// <summary>
      /// Defines if the legend follows the visibility of its analysis
      /// </summary>
      public Boolean FollowAnalysisVisibility
      {
         get
         {
            // A legend without a bound visibility controller reports false and ignores the setter.
            BaseBoundLegendVisibilityController vis = VisibilityPresentation.GetVisibilityController(EMLegend);
            if (vis == null) return false;
            return vis.FollowMasterVisibility;
         }
         set
         {
            BaseBoundLegendVisibilityController vis = VisibilityPresentation.GetVisibilityController(EMLegend);
            if (vis == null) return;
            vis.FollowMasterVisibility = value;
            // Invalidate makes the legend redraw under the changed visibility rule.
            EMLegend.Invalidate();
         }
      }

      /// <summary>
      /// This explicit IAnalysisLegend member forwards to the IWindowlessComponent implementation,
      /// so both COM interfaces share one hit-test path.
      /// </summary>
      Common.WindowlessComponentArray COM.IAnalysisLegend.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy)
      {
         return ((AddIn.COM.IWindowlessComponent)this).GetChildsAt(location, accuracy);
      }



      public string HeaderText
      {
         get
         {
            return Grid.Header;
         }
         set
         {
            Grid.Header = value;
         }
      }

      public Common.Graphics.cFont HeaderFont
      {
         get
         {
            // The getter converts the grid's header font to a GDI font and casts it to cFont; the
            // setter casts cFont back to a GDI font and converts that for the grid.
            return (Common.Graphics.cFont)Grid.FontHeader.ToGDI(true);
         }
         set
         {
            Grid.FontHeader = ((System.Drawing.Font)value).FromGDI();
         }
      }

      public System.Drawing.Color HeaderColor
      {
         get
         {
            // Colours are converted on each access between the grid's colour type and
            // System.Drawing.Color.
            return Grid.ColorHeader.ToGDI();
         }
         set
         {
            Grid.ColorHeader = value.FromGDI();
         }
      }

      public float LineSpacing
      {
         get
         {
            return Grid.LineSpacing;
         }
         set
         {
            Grid.LineSpacing = value;
         }
      }

      public Common.Graphics.cFont Font
      {
         get
         {
            return (Common.Graphics.cFont)Grid.Font.ToGDI(true);
         }
         set
         {
            Grid.Font = ((System.Drawing.Font)value).FromGDI();

         }
      }

      public string GetJson(IDictionary<string, string> properties)
      {
         return GetJsonHelper.GetJson(EMLegend, properties);
      }

      protected override void ApplyTheme(IDictionary<string, string> properties, ThemingArgs args)
      {
         if (properties.ContainsKey("Font"))
         {
            // If we modify the font the line spacing needs to be calculated
            Grid.ResizeBehaviour = ResizeBehaviours.Auto;
         }

         base.ApplyTheme(properties, args);

         string headerFontTheming;
         // The themed header font is read from its invariant string form after base theming; if
         // the conversion doesn't produce a BriveVik Font, nothing changes. A valid font is stored
         // on args.Settings rather than written to the grid directly.
         if (properties.TryGetValue("HeaderFont", out headerFontTheming))
         {
            var fc = new BriveVik.Drawing.FontConverter();
            BriveVik.Drawing.Font headerFont = fc.ConvertFromInvariantString(headerFontTheming) as BriveVik.Drawing.Font;
            if (headerFont != null)
            {
               args.Settings.SetHeaderFont(headerFont);
            }
         }
      }

   }
}
