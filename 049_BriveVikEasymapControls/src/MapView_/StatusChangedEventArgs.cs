/*
 * Carries status values as strings (text, position, zoom percent and map scale), each paired with
 * a flag saying whether it was modified, plus a flag that prefers the map scale.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapView_
{
   public class StatusChangedEventArgs : EventArgs
   {
      public string Text { get; set; }

      public bool TextModified { get; set; }

      public string Position { get; set; }

      public bool PositionModified { get; set; }

      public string ZoomPercent { get; set; }

      public bool ZoomPercentModified { get; set; }

      public string MapScale { get; set; }

      public bool MapScaleModified { get; set; }

      public bool PreferMapScale { get; set; }
   }
}
