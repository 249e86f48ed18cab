/*
 * Declares a property class for area colouring that adds no members to FlaechenfaerbungProperties.
 * It exists so the derived type gets its own type-description registration, and
 * DefaultResourceClass points its resource lookups at EinfacheFlaechenfaerbungImpl_Resources.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

using BriveVik.Data.Aggregation;
using BriveVik.Maps.Analysis.Common;

using BriveVik.Maps.Analysis.Data.ResultTables;

using BriveVik.Maps;
using BriveVik.Maps.Layout.Styles;

using BriveVik.Classify;
using BriveVik.Classify.WinForms;

using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.PropertyGrid;
using static BriveVik.Common.Resources;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;

using BriveVik.Drawing;

using BriveVik.GeocoderService.Models;

namespace BriveVik.Maps.Analysis.Mapbased.EinfacheFlaechenfaerbungImpl
{
   #region BostonGridFlaechenfaerbungProperties

   [DefaultResourceClass(typeof(EinfacheFlaechenfaerbungImpl_Resources))]
   public class BostonGridFlaechenfaerbungProperties : FlaechenfaerbungProperties
   {
      /// <summary>
      /// Runs once, before the first instance is created or any static member is used, so the
      /// provider registration is in place before any instance of this type is described.
      /// </summary>
      static BostonGridFlaechenfaerbungProperties()
      {
         LtPropertySpecTypeDescriptionProvider.Register(typeof(BostonGridFlaechenfaerbungProperties));
      }

   }
   #endregion
}
