using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using solDrawing=BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.SpecialBrushes;
using BriveVik.Common.Graphics; 

namespace Easymap.AddIn.Common.Graphics
{
	/// <summary>
	/// Brush object
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(COM.IBrush))]
	public sealed class Brush:BaseObject, COM.IBrush
	{
		#region Constructors...
		private solDrawing.Brush m_Brush;
		private object m_Object;
		private string m_PropertyName;

		internal Brush (solDrawing.Brush brush)
		{
			this.InternalBrush = brush;
		}

		/// <summary>
		/// In this mode the brush is not stored; it is read and written through the named property
		/// of the owner on every access, so the owner sees each change.
		/// </summary>
		internal Brush (object obj, string propertyName)
		{
			m_Object = obj;
			m_PropertyName = propertyName;
		}

		internal solDrawing.Brush InternalBrush 
		{
			get
			{
				if (m_Object != null)
				{
					// Private properties are included, so the owner can keep the brush in a
					// non-public property.
					System.Reflection.PropertyInfo PropInfo = m_Object.GetType().GetProperty(m_PropertyName, 
						System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				
					if (PropInfo == null)
						throw new InvalidOperationException(String.Format ("Property {0} not found",m_PropertyName));

					return (solDrawing.Brush) PropInfo.GetValue (m_Object, null);
				}
				
				return m_Brush;
			}
			set
			{
				if (m_Object != null)
				{
					// Unlike the getter, a missing property makes GetProperty return null, so
					// SetValue throws NullReferenceException.
					m_Object.GetType().GetProperty(m_PropertyName, 
						System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue (m_Object, value, null);
					return;
				}
				m_Brush = value;
			}
		}

		private LinearGradientMode m_LinearGradientMode;

		/// <summary>
		/// Raised after each change to the brush, so listeners can rebuild what they drew with the
		/// old brush.
		/// </summary>
		internal event EventHandler RecreateBrush;
		private void FireRecreateBrush ()
		{
			if (RecreateBrush != null)
				RecreateBrush (this, EventArgs.Empty);
		}

		internal solDrawing.Drawing2D.HatchBrush CreateHatchBrush (solDrawing.Drawing2D.HatchStyle style, solDrawing.Color foreColor, solDrawing.Color backColor)
		{
			return new solDrawing.Drawing2D.HatchBrush (style, foreColor, backColor);
		}

		internal solDrawing.SolidBrush CreateSolidBrush (solDrawing.Color color)
		{
			return new solDrawing.SolidBrush (color);
		}

		internal solDrawing.SpecialBrushes.WideHatchBrush CreateWideHatchBrush (solDrawing.Drawing2D.HatchStyle style, solDrawing.Color color1, solDrawing.Color color2, float width)
		{
			// The two colours are passed as an array, first colour first.
			return new solDrawing.SpecialBrushes.WideHatchBrush (new solDrawing.Color[] { color1, color2 }, width, style);
		}

		internal solDrawing.Drawing2D.LinearGradientBrush CreateLinearGradientBrush (solDrawing.RectangleF rect, solDrawing.Color color1, solDrawing.Color color2, LinearGradientMode mode)
		{
			return new solDrawing.Drawing2D.LinearGradientBrush  (rect, color1, color2, (solDrawing.Drawing2D.LinearGradientMode)mode);
		}

		#endregion

		#region Valdation...
		#endregion

		#region IBrush Members

		/// <summary>
		/// Gets or sets a value representing the type of the brush.
		/// </summary>
		public BrushTypeEnum BrushType
		{
			get
			{
				var brush = this.InternalBrush;

				// The checks run in this order, so a brush matching more than one type is reported
				// as the first match.
				if (brush is solDrawing.SolidBrush)
					return BrushTypeEnum.Solid;
				if (brush is solDrawing.Drawing2D.HatchBrush)
					return BrushTypeEnum.Hatch;
				if (brush is solDrawing.Drawing2D.LinearGradientBrush)
					return BrushTypeEnum.LinearGradient;
				if (brush is WideHatchBrush)
					return BrushTypeEnum.WideHatchBrush;
                return BrushTypeEnum.Unknown;
            }
			set
			{
				// Setting the current type leaves the brush unchanged and raises no event.
				if (this.BrushType == value)
					return;

				// Colours are read from the brush that exists now, before it is replaced, so they
				// carry over to the new type.
				if (value == BrushTypeEnum.Solid)
					this.InternalBrush = this.CreateSolidBrush (this.Color1.FromGDI());

				// A new hatch brush always starts with the backward diagonal style.
				if (value == BrushTypeEnum.Hatch)
					this.InternalBrush = this.CreateHatchBrush (solDrawing.Drawing2D.HatchStyle.BackwardDiagonal, this.Color1.FromGDI(), this.Color2.FromGDI());

				// A new wide hatch brush always starts with the backward diagonal style and the
				// WideHatchBrush class's default width of 100.
				if (value == BrushTypeEnum.WideHatchBrush)
					this.InternalBrush = this.CreateWideHatchBrush (solDrawing.Drawing2D.HatchStyle.BackwardDiagonal, this.Color1.FromGDI(), this.Color2.FromGDI(), 100);

				// A new linear gradient starts on the unit rectangle, as in the brush editor, with
				// the mode last set on this brush.
				if (value == BrushTypeEnum.LinearGradient)
					this.InternalBrush = this.CreateLinearGradientBrush (new solDrawing.RectangleF (0, 0, 1, 1), this.Color1.FromGDI(), 
						this.Color2.FromGDI(), this.m_LinearGradientMode);

				// The event is raised even when the value is Unknown and the brush was not
				// replaced.
				FireRecreateBrush ();
			}
		}

		/// <summary>
		/// Gets or sets the first color value of the brush.
		/// </summary>
		/// <remarks>
		/// <para>This property has also an effect on <see cref="IBrush.BrushType">IBrush.BrushType</see>:
		/// settings this property automatically sets the BrushType to BrushTypeEnum.Solid.</para>
		/// </remarks>
		public System.Drawing.Color Color1
		{
			get
			{
				// Every known type has a colour; Unknown gives Color.Empty.
				switch (this.BrushType)
				{
					case BrushTypeEnum.Solid:
					case BrushTypeEnum.Hatch:
					case BrushTypeEnum.WideHatchBrush:
					case BrushTypeEnum.LinearGradient:
						return CommonBrush.GetRepresentativeColor(this.InternalBrush).ToGDI();
				}
				return System.Drawing.Color.Empty;
			}
			set
			{
				// The colour is replaced through the shared helper, and the owner's property is
				// written back when the brush is held by name.
				this.InternalBrush = CommonBrush.ReplaceColor(this.InternalBrush, value.FromGDI());
				this.FireRecreateBrush();
			}
		}

		/// <summary>
		/// Gets or sets the first color value of the brush as html color string.
		/// </summary>
		/// <remarks>
		/// <para>This property has also an effect on <see cref="IBrush.BrushType">IBrush.BrushType</see>:
		/// settings this property automatically sets the BrushType to BrushTypeEnum.Solid.</para>
		/// </remarks>
		public string HTMLColor1
		{
			get{return ColorHelper.ConvertColorToString(Color1.FromGDI());}
			set{Color1= ColorHelper.ConvertStringToColor(value).ToGDI();}
		}

		/// <summary>
		/// Gets or sets the first color value of the brush as 32 bit ARGB value.
		/// </summary>
		/// <remarks>
		/// <para>This property has also an effect on <see cref="IBrush.BrushType">IBrush.BrushType</see>:
		/// settings this property automatically sets the BrushType to BrushTypeEnum.Solid.</para>
		/// </remarks>
		public int ARGBColor1
		{
			// When BrushType is Unknown, Color1 is Color.Empty, which converts to 0.
			get{return Color1.ToArgb();} 
			set{Color1= System.Drawing.Color.FromArgb(value);}
		}

		/// <summary>
		/// Gets or sets the second color value of the brush.
		/// </summary>
		/// <remarks>
		/// <para>The second color value has only an effect on brush types: 
		/// BrushTypeEnum.Hatch,BrushTypeEnum.LinearGradient and BrushTypeEnum.WideHatchBrush.</para>
		/// </remarks>
		public System.Drawing.Color Color2
		{
			get
			{
				switch (this.BrushType)
				{
					case BrushTypeEnum.Solid:
					case BrushTypeEnum.Hatch:
					case BrushTypeEnum.WideHatchBrush:
					case BrushTypeEnum.LinearGradient:
						return CommonBrush.GetSecondaryColor(this.InternalBrush).ToGDI();
				}
				return System.Drawing.Color.Empty;
			}
			set
			{
				this.InternalBrush = CommonBrush.ReplaceSecondaryColor(this.InternalBrush, value.FromGDI());
				this.FireRecreateBrush();
			}
		}

		/// <summary>
		/// Gets or sets the second color value of the brush as html color string.
		/// </summary>
		/// <remarks>
		/// <para>The second color value has only an effect on brush types: 
		/// BrushTypeEnum.Hatch,BrushTypeEnum.LinearGradient and BrushTypeEnum.WideHatchBrush.</para>
		/// </remarks>
		public string HTMLColor2
		{
			get{return ColorHelper.ConvertColorToString(Color2.FromGDI());}
			set{Color2= ColorHelper.ConvertStringToColor(value).ToGDI();}
		}

		/// <summary>
		/// Gets or sets the second color value of the brush as 32 bit ARGB value.
		/// </summary>
		/// <remarks>
		/// <para>The second color value has only an effect on brush types: 
		/// BrushTypeEnum.Hatch,BrushTypeEnum.LinearGradient and BrushTypeEnum.WideHatchBrush.</para>
		/// </remarks>
		public int ARGBColor2
		{
			get{return Color2.ToArgb();} 
			set{Color2= System.Drawing.Color.FromArgb(value);}
		}

		/// <summary>
		/// Gets or sets the style of the hatch pattern.
		/// </summary>
		/// <remarks>
		/// <para>This value has only an effect on brush types: 
		/// BrushTypeEnum.Hatch and BrushTypeEnum.WideHatch.</para>
		/// </remarks>
		public HatchStyle HatchStyle
		{
			get
			{
				if (this.BrushType==BrushTypeEnum.Hatch) 
					return (HatchStyle)((solDrawing.Drawing2D.HatchBrush)InternalBrush).HatchStyle;
				if (this.BrushType==BrushTypeEnum.WideHatchBrush) 
					return (HatchStyle)((WideHatchBrush)InternalBrush).Style;

				throw new InvalidOperationException();
			}
			set
			{
				// The brush is rebuilt rather than changed in place, and the current colours are
				// copied into the new one.
				if (this.BrushType==BrushTypeEnum.Hatch) 
				{
					this.InternalBrush = this.CreateHatchBrush ((solDrawing.Drawing2D.HatchStyle)value, this.Color1.FromGDI(), this.Color2.FromGDI());
					this.FireRecreateBrush();
					return;
				}
				if (this.BrushType==BrushTypeEnum.WideHatchBrush) 
				{
					this.InternalBrush = this.CreateWideHatchBrush ((solDrawing.Drawing2D.HatchStyle)value, 
						this.Color1.FromGDI(), 
						this.Color2.FromGDI(),
						this.HatchWidth);
					this.FireRecreateBrush();
					return;
				}

				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Gets or sets the thickness of the lines that make up the hatch pattern.
		/// </summary>
		/// <remarks>
		/// <para>This value has only an effect on brush types: 
		/// BrushTypeEnum.WideHatch.</para>
		/// </remarks>
		public float HatchWidth
		{
			get
			{
				if (this.BrushType!=BrushTypeEnum.WideHatchBrush)
					throw new InvalidOperationException();
				return ((WideHatchBrush)InternalBrush).HatchWidth;
			}
			set
			{
				if (this.BrushType!=BrushTypeEnum.WideHatchBrush)
					throw new InvalidOperationException();

				// The current style and colours are copied, so only the line width changes.
				this.InternalBrush = this.CreateWideHatchBrush ((solDrawing.Drawing2D.HatchStyle)this.HatchStyle, 
					this.Color1.FromGDI(), 
					this.Color2.FromGDI(), 
					value);
				this.FireRecreateBrush();
			}
		}

		/// <summary>
		/// A value from the LinearGradientMode enumeration that indicates the direction of the linear gradient.
		/// </summary>
		public LinearGradientMode LinearGradientMode
		{
			get
			{
				if (this.BrushType!=BrushTypeEnum.LinearGradient)
					throw new InvalidOperationException();
				// The mode is kept in a field because the brush only gets it when it is created.
				return this.m_LinearGradientMode;
			}
			set
			{
				// The value is stored even when the brush is not a gradient, so a later change to
				// LinearGradient uses it.
				this.m_LinearGradientMode=value;
				if (this.BrushType==BrushTypeEnum.LinearGradient) 
				{
					this.InternalBrush = this.CreateLinearGradientBrush (
						((System.Drawing.RectangleF)this.LinearGradientRectangle).FromGDI(), this.Color1.FromGDI(), 
						this.Color2.FromGDI(), this.LinearGradientMode);
					this.FireRecreateBrush();
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the Rectangle property to specify the size of the gradient.
		/// </summary>
		public RectangleF LinearGradientRectangle
		{
			get
			{
				if (this.BrushType != BrushTypeEnum.LinearGradient) 
					throw new InvalidOperationException();

				return (RectangleF)((solDrawing.Drawing2D.LinearGradientBrush)InternalBrush).Rectangle.ToGDI();
			}	
			set
			{
				if (this.BrushType != BrushTypeEnum.LinearGradient) 
					throw new InvalidOperationException();

				this.InternalBrush = this.CreateLinearGradientBrush (((System.Drawing.RectangleF)value).FromGDI(), 
					this.Color1.FromGDI(), this.Color2.FromGDI(), this.LinearGradientMode);

				this.FireRecreateBrush();
			}
		}
		#endregion

		#region Brush methods

		/// <summary>
		/// Creates a System.Drawing.Brush instance from this brush.
		/// </summary>
		/// <returns>An instance of System.Drawing.Brush.</returns>
		public System.Drawing.Brush ToBrush ()
		{
			// Returns a new GDI+ brush, and the caller is responsible for disposing it.
			return this.InternalBrush.ToGDI(true);
		}

		#endregion
	}
}
