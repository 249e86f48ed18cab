using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;

namespace BriveVik.Common.Controls.UIElements
{
	/// <summary>
	/// Describes columns by name and caption and shows, in place of the column icon, a traffic
	/// light (Ampel) that the owner supplies through <see cref="AmpelRequested"/> for each column
	/// name. Without an image from the handler the column's own icon is used.
	/// </summary>
	public class ColumnAmpelUITypeDescriptor : UITypeDescriptor
	{
		/// <summary>
		/// Asks the owner for the traffic light image of a column.
		/// </summary>
		public class AmpelRequestedArgs : EventArgs
		{
			public AmpelRequestedArgs(string columnName)
			{
				ColumnName = columnName;
			}

			public string ColumnName { get; private set; }

			/// <summary>
			/// The image to show; stays null when the handler has none.
			/// </summary>
			public IImage Image { get; set; }
		}

		public event EventHandler<AmpelRequestedArgs> AmpelRequested;

		public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
		{
			string name;
			string caption;
			if (obj is ILTComponent)
			{
				name = ((ILTComponent)obj).Name;
				caption = ((ILTComponent)obj).Caption;
			}
			else if (obj is System.ComponentModel.PropertyDescriptor)
			{
				name = ((System.ComponentModel.PropertyDescriptor)obj).Name;
				caption = ((System.ComponentModel.PropertyDescriptor)obj).DisplayName;
			}
			else
			{
				// Anything else is left to the default descriptor.
				return false;
			}

			desc.Name = name;
			desc.Caption = caption;
			if (noImage)
				return true;

			IImage ampel = RequestAmpel(name);
			if (ampel != null)
				desc.SetIconProvider(new StaticImageIconProvider(ampel), imageSize);
			else if (obj is IIconProvider)
				desc.SetIconProvider((IIconProvider)obj, imageSize);
			return true;
		}

		protected virtual IImage RequestAmpel(string columnName)
		{
			EventHandler<AmpelRequestedArgs> handler = AmpelRequested;
			if (handler == null)
				return null;
			AmpelRequestedArgs args = new AmpelRequestedArgs(columnName);
			handler(this, args);
			return args.Image;
		}
	}
}
