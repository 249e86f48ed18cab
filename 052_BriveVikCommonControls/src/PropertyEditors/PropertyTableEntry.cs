/*
 * Models one row of a property table: a name, the value text, an optional image, a display style,
 * visibility, a display state and an indent level. Every setter compares the new value with the
 * stored one first, and raises PropertyChanged only when the value really changes. DisplayState
 * and IndentCount can be set only from within this assembly, while Visible is public.
 * IsEffectiveVisible combines both visibility sources into one answer.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;

namespace BriveVik.Common.Controls.PropertyEditors
{
   [DebuggerDisplay("Property={Property}, Value={Value}, Type={GetType()}")]
   public class PropertyTableEntry : INotifyPropertyChanged
   {
      private PropertyTableEntryTypes _Type;
      private string? _Property;
      private string? _Value;
      private Bitmap? _Image;
      /// <summary>
      /// These initializers match the DefaultValue attributes on DisplayStyle and Visible, so a new
      /// entry starts at the values those attributes declare.
      /// </summary>
      private DisplayStyles _DisplayStyle = DisplayStyles.Modified;
      private bool _Visible = true;
      private DisplayStates _DisplayState;
      private int _IndentCount;
      public PropertyTableEntry()
      {
      }

      public PropertyTableEntry(string propertyName, string value)
         : this()
      {

         // These go through the property setters, but no handler can be attached yet inside the
         // constructor, so no PropertyChanged event fires here.
         Property = propertyName;
         Value = value;
      }
      [DefaultValue(PropertyTableEntryTypes.Property)]
      public PropertyTableEntryTypes Type
      {
         get => _Type;
         set
         {
            if (_Type == value)
            {
               return;
            }

            _Type = value;
            RaisePropertyChanged(nameof(Type));
         }
      }

      public string? Property
      {
         get => _Property;
         set
         {
            if (_Property == value)
            {
               return;
            }

            _Property = value;
            RaisePropertyChanged(nameof(Property));
         }
      }

      [DefaultValue((string?)null)]
      public string? Value
      {
         get => _Value;
         set
         {
            // The getter returns _Value, and string == compares contents, so assigning an equal
            // but separate string raises nothing.
            if (Value == value)
            {
               return;
            }

            _Value = value;
            RaisePropertyChanged(nameof(Value));
         }
      }

      [DefaultValue((string?)null)]
      public Bitmap? Image
      {
         get => _Image;
         set
         {
            // Compared by reference: a different Bitmap object raises the event even if its pixels
            // are the same. The previous bitmap is only dropped here, not disposed.
            if (ReferenceEquals(_Image, value))
            {
               return;
            }

            _Image = value;
            RaisePropertyChanged(nameof(Image));
         }
      }

      [DefaultValue(DisplayStyles.Modified)]
      public DisplayStyles DisplayStyle
      {
         get => _DisplayStyle;
         set
         {
            if (_DisplayStyle == value)
            {
               return;
            }

            _DisplayStyle = value;
            RaisePropertyChanged(nameof(DisplayStyle));
         }
      }

      [DefaultValue(true)]
      public bool Visible
      {
         get => _Visible;
         set
         {
            if (value == Visible)
            {
               return;
            }

            _Visible = value;
            RaisePropertyChanged(nameof(Visible));
         }
      }

      [DefaultValue(DisplayStates.Default)]
      public DisplayStates DisplayState
      {
         get => _DisplayState;
         // The internal setter lets only code in this assembly change the state, though anyone can
         // read it.
         internal set
         {
            if (value == _DisplayState)
            {
               return;
            }

            _DisplayState = value;
            RaisePropertyChanged(nameof(DisplayState));
         }
      }

      [DefaultValue(0)]
      public int IndentCount
      {
         get => _IndentCount;
         internal set
         {
            if (value == _IndentCount)
            {
               return;
            }

            _IndentCount = value;
            RaisePropertyChanged(nameof(IndentCount));
         }
      }
      /// <summary>
      /// True only when both flags allow it. For example, Visible = true with DisplayState = Hidden
      /// gives false, and Visible = false gives false whatever the state.
      /// </summary>
      public bool IsEffectiveVisible()
      {
         return Visible && DisplayState != DisplayStates.Hidden;
      }

      public event PropertyChangedEventHandler? PropertyChanged;
      private void RaisePropertyChanged(string propertyName)
      {
         // With no subscribers there is nothing to notify, so no event args are allocated.
         if (PropertyChanged == null)
         {
            return;
         }

         var args = new PropertyChangedEventArgs(propertyName);
         // Handlers run synchronously on the setter's thread after the field is updated, so they
         // read the new value through the getter.
         PropertyChanged(this, args);
      }
   }
}
