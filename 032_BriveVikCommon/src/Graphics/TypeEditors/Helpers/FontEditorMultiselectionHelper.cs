/*
 * Lets a font property editor change one font property on several objects selected together. The
 * constructor records whether the context's Instance is an object array. GetFontSettings collects
 * a shared font and marks name, size or style invalid wherever the selected fonts differ.
 * ApplyFontSettings later writes a new font to each selected object, taking invalid parts from
 * that object's own font. ScaleSize enlarges fonts when they are read and shrinks them by the same
 * factor when they are written.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Common.Graphics.TypeEditors.Helpers
{
	/// <summary>
	/// This class helps typeeditors to of type font to provide multi selection editing. There are three reasons why this helper is required:
	/// 1. There is no UI element that helps do the editing: Use MultiEditFont and this helper to provide one.
	/// 2. The descriptor context is different when editing in a multiselection of a propertygrid. These are not layout properties :(
	/// 3. Font's can't be assigned to.
	/// </summary>
	public class FontEditorMultiselectionHelper
	{
		/// <summary>
		/// Held weakly so the helper does not keep the context alive; once it has been collected,
		/// GetTypeDescriptorContext returns null and callers assert and bail out.
		/// </summary>
		private WeakReference<ITypeDescriptorContext> _typeDescriptorContextWeakReference;

		public float ScaleSize { get; set; } = 1f;

		public FontEditorMultiselectionHelper( ITypeDescriptorContext context )
		{
			if( context == null )
				throw new ArgumentNullException( "context" );

			_typeDescriptorContextWeakReference = new WeakReference<ITypeDescriptorContext>( context );
			IsMultiSelection = context.Instance is object[];
		}

		public ITypeDescriptorContext GetTypeDescriptorContext()
		{
			ITypeDescriptorContext r;

			return _typeDescriptorContextWeakReference.TryGetTarget( out r ) ? r : null;
		}

		public bool IsMultiSelection
		{
			get;
			private set;
		}

		public void ApplyFontSettings( MultiEditFontSettings form )
		{
			if( !IsMultiSelection )
				return;
			var context = GetTypeDescriptorContext();
			if( context == null )
			{
				TraceHelper.Assert( false );
				return;
			}

			var o = context.Instance as object[];
			if( o != null )
				RewriteMultiSelProp( o, context.PropertyDescriptor.Name, form );
		}

		/// <summary>
		/// Each part comes from the settings only when it is flagged valid. For example, if only
		/// the size is valid at 14, Arial Bold 10 becomes Arial Bold 14, always in pixel units.
		/// </summary>
		public static Font ApplyFontSettings( Font f, MultiEditFontSettings form )
		{
			var r = new Font(
				form.FontNameValid ? form.Font.FontFamily : f.FontFamily,
				form.FontSizeValid ? form.Font.Size : f.Size,
				form.FontStyleValid ? form.Font.Style : f.Style, GraphicsUnit.Pixel
				);

			return r;
		}

		private void RewriteMultiSelProp( object[] selectedObjects, string propertyName, MultiEditFontSettings fontSettings )
		{
			var f = fontSettings.Font;
			try
			{
				// Undoes the scaling done when reading. With ScaleSize 2, a shown size of 24 is
				// written back as 12.
				if( ScaleSize != 1f )
					fontSettings.Font = fontSettings.Font.Scale( 1f / ScaleSize );

				foreach( object selectedObject in selectedObjects )
				{
					var pd = selectedObject.GetPropertyDescriptor( propertyName );
					// Objects without the property, or whose value is not a Font, are skipped
					// without error.
					if( pd == null )
						continue;

					var oldValue = pd.GetValue( selectedObject ) as Font;
					if( oldValue == null )
						continue;

					Font v = ApplyFontSettings( oldValue, fontSettings );
					pd.SetValue( selectedObject, v );
				}
			}
			finally
			{
				// Restores the caller's font even if writing a property throws, so the settings
				// object keeps showing scaled values.
				fontSettings.Font = f;
			}
		}

		public MultiEditFontSettings GetFontSettings()
		{
			var context = GetTypeDescriptorContext();
			if( context == null )
			{
				TraceHelper.Assert( false );
				return new MultiEditFontSettings();
			}

			var o = context.Instance as object[];
			if( o != null )
				return InitMultiSelPropForm( o, context.PropertyDescriptor.Name );

			var font = context.Instance as Font;
			if( font != null )
			{
				if( ScaleSize != 1f )
					font = font.Scale( ScaleSize );

				return new MultiEditFontSettings( font );
			}

			// Reached when Instance is neither an object array nor a Font.
			return null;
		}

		private MultiEditFontSettings InitMultiSelPropForm( object[] selectedObjects, string propertyName )
		{
			// Stays null when no selected object holds a Font, and the caller then receives null.
			MultiEditFontSettings ctrl = null;

			foreach( object selectedObject in selectedObjects )
			{
				var pd = selectedObject.GetPropertyDescriptor( propertyName );
				var v = pd != null ? pd.GetValue( selectedObject ) : null;
				var f = v as Font;
				if( f == null )
					continue;

				if( ScaleSize != 1f )
					f = f.Scale( ScaleSize );

				if( ctrl == null )
					ctrl = new MultiEditFontSettings( f );
				else
				{
					// Each font is compared with the first one found; a single mismatch clears the
					// flag for good.
					if( f.FontFamily.Name != ctrl.Font.FontFamily.Name )
						ctrl.FontNameValid = false;

					if( f.Size != ctrl.Font.Size )
						ctrl.FontSizeValid = false;

					if( f.Style != ctrl.Font.Style )
						ctrl.FontStyleValid = false;
				}
			}

			return ctrl;
		}
	}

	public class MultiEditFontSettings
	{
		public MultiEditFontSettings()
		{
		}

		public MultiEditFontSettings( Font font )
		{
			this.Font = font;
			this.FontNameValid = true;
			this.FontSizeValid = true;
			this.FontStyleValid = true;
		}

		public Font Font
		{
			get;
			set;
		}
		public bool FontNameValid
		{
			get;
			set;
		}
		public bool FontSizeValid
		{
			get;
			set;
		}
		public bool FontStyleValid
		{
			get;
			set;
		}
	}
}
