/*
 * Carries the details a handler needs to set up an editor for one property row: the row index,
 * property name, current value text, cell bounds, click location and the control that should host
 * the editor. The constructor sets all values, and the private setters keep them read-only to
 * handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.PropertyEditors
{
   public class SetupEditorEventArgs : EventArgs
   {
      public SetupEditorEventArgs(int propertyIndex, string property, string currentValue, ItemBounds cellBounds, Point clickLocation, Control editorHost)
      {
         PropertyIndex = propertyIndex;
         Property = property;
         CurrentValue = currentValue;
         CellBounds = cellBounds;
         ClickLocation = clickLocation;
         EditorHost = editorHost;
      }

      public int PropertyIndex { get; private set; }

      public string? Property { get; private set; }
      public string? CurrentValue { get; private set; }

      public ItemBounds CellBounds { get; private set; }
      public Point ClickLocation { get; private set; }
      public Control? EditorHost { get; private set; }
   }
}
