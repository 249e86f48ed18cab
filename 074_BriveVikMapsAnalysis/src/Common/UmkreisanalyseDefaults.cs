/*
 * Process-wide default settings for new circle analyses, created once on first access and shared
 * by every caller so that changes to them persist. The static constructor initializes the assembly
 * globals before the instance exists. Construction sets the default radius of 25000 meters. The
 * spread derived from that radius is what UmkreisanalyseImplementation uses to seed new size
 * classes.
 */
using System;
using BriveVik.Projection;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Classify;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.Charts;
using BriveVik.Geometry;
using BriveVik.Drawing.Drawing2D;
using static BriveVik.Common.Resources;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen;
using BriveVik.GeocoderService.Models;
using BriveVik.Maps.Analysis.Common.Services;
using System.ComponentModel.Design;

namespace BriveVik.Maps.Analysis.Common
{
   public class UmkreisanalyseDefaults
   {
      #region defaults
      public const double _DefaultInitialRadiusM = 25000;
      #endregion

      #region class initialization

      static UmkreisanalyseDefaults()
      {
         AssemblyGlobalProperties.Initialize();
      }


      #endregion

      #region ctor

      private UmkreisanalyseDefaults()
      {
         InitialRadiusM = _DefaultInitialRadiusM;
      }
      #endregion

      #region globals
      //Immer nur eine Instanz der Umkreisanalyse-Defaults geben. So wird versucht, die Einstellungen soweit möglich beizubehalten
      private static Lazy<UmkreisanalyseDefaults> _current = new Lazy<UmkreisanalyseDefaults>(() => new UmkreisanalyseDefaults());

      public static UmkreisanalyseDefaults Current
      {
         get
         {
            return _current.Value;
         }

      }
      #endregion

      #region Properties

      public double InitialRadiusM { get; set; }

      public double InitialRadiusMVarianz
      {
         get
         {
            // The spread is 40 percent of the radius: 25000 gives 10000, so new size classes span
            // 15000 to 35000. Any positive radius keeps the lower end positive.
            return InitialRadiusM * 2 / 5;
         }
      }

      #endregion
   }
}
