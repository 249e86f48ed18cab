/*
 * Makes a linear style whose line colour is edited in the property grid through a colour drop-down
 * and shown as RGB text. The value itself still lives in the base style's EditColor.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using System.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.Special
{
   /// <summary/>
   public class BasicLinearStyleWithTransparency : BasicLinearStyle
   {
      /// <summary>
      /// This runs once per type, before the type is first used, and registers the class with
      /// LtPropertySpecTypeDescriptionProvider.
      /// </summary>
      static BasicLinearStyleWithTransparency()
      {
         LtPropertySpecTypeDescriptionProvider.Register(typeof(BasicLinearStyleWithTransparency));
      }

      /// <summary/>
      public BasicLinearStyleWithTransparency()
      {
      }

      /// <summary/>
      public BasicLinearStyleWithTransparency(BasicLinearStyle.EditStyleGroups forbiddenGroups, BasicLinearStyle.Modifications forbiddenMods) : base(forbiddenGroups, forbiddenMods)
      {
      }

      /// <summary>
      /// This hides the base EditColor only to attach a new category, editor and converter. Get and
      /// set pass straight through to the base property, so the stored value does not change.
      /// </summary>
      [Styles.UI.CommonProperties.PropertyLineColor]
      [Styles.UI.CommonProperties.CategoryDarstellung]
      [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
      [TypeConverter(typeof(ColorRGBTypeConverter))]
      public new Color EditColor { get => base.EditColor; set => base.EditColor = value; }

   }
}
