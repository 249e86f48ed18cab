/*
 * Internal helper extensions: null checks that throw InternalException, name and caption lookups
 * for MEF composable parts and their export metadata, conversion between wrappers and the objects
 * they wrap, and a caption search over component containers that ignores case and treats spaces as
 * underscores.
 */
using ILTComponent = BriveVik.Common.ComponentModel.ILTComponent;
using IWrapperContext = Easymap.AddIn.Common.IWrapperContext;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common;
using EO = Easymap.AddIn.Office;
using BriveVik.Common.ComponentModel;

namespace Easymap.AddIn
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal static class ExtensionMethods
	{
		internal static T VerifyNotNull<T>(this T obj)
		{
			if (obj == null)
			{
				throw new InternalException();
			}
			return(obj);
		}

		/// <summary>
		/// T cannot be inferred in this overload, so callers must name it; the object is then cast,
		/// which throws InvalidCastException if it is not a T.
		/// </summary>
		internal static T VerifyNotNull<T>(this object obj)
		{
			if (obj == null)
			{
				throw new InternalException();
			}
			return((T)obj);
		}

		public static string PartName(this Type t)
		{
			return t.FullName;
		}

		public static string PartName(this object o)
		{
			// Composition elements report their DisplayName; every other object reports the full
			// name of its runtime type.
			if (o is ICompositionElement)
			{
				return((o as ICompositionElement).PartName());
			}
			return(o.GetType().FullName);
		}

		public static string PartName(this ICompositionElement part)
		{
			if (part == null)
			{
				return(string.Empty);
			}
			string oldPartName = part.DisplayName;
			return(oldPartName);
		}

		public static string PartCaption(this ComposablePartDefinition def)
		{
			if (def == null)
			{
				return(string.Empty);
			}
			// Only the first export's metadata is read, and First throws InvalidOperationException
			// when the definition has no exports.
			ExportDefinition exportDef = def.ExportDefinitions.First();
			if (exportDef.Metadata.ContainsKey("Name"))
			{
				return(exportDef.Metadata["Name"].ToString());
			}
			return(string.Empty);
		}

		public static string PartDescription(this ComposablePartDefinition def)
		{
			if (def == null)
			{
				return(string.Empty);
			}
			ExportDefinition exportDef = def.ExportDefinitions.First();
			if (exportDef.Metadata.ContainsKey("Description"))
			{
				return(exportDef.Metadata["Description"].ToString());
			}
			return(string.Empty);
		}
		/// <summary>
		/// The wrapper of the object (the one it already has, if it is a T), see Creator.CreateWrapper.
		/// </summary>
		internal static T CreateWrapper<T>(this object obj, object context) where T : Wrapper
		{
			return Creator.CreateWrapper<T>(obj, context);
		}

		public static object Unwrap(this IWrapperContext obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException();
			}
			return(obj.Object);
		}

		public static object Unwrap(this object obj)
		{
			if (!(obj is IWrapperContext))
			{
				throw new ArgumentOutOfRangeException();
			}
			// The cast makes overload resolution pick the IWrapperContext version, which returns
			// the wrapped Object.
			return((obj as IWrapperContext).Unwrap());
		}

		internal static ILTComponent FindByCaptionSP(this ILTContainer container, string caption)
		{
			if (container == null || string.IsNullOrEmpty(caption))
			{
				return(null);
			}
			// Casting Items to the enumerable makes this call go to the overload below rather than
			// back into this one.
			return(((IEnumerable<ILTComponent>)container.Items).FindByCaptionSP(caption));
		}

		internal static ILTComponent FindByCaptionSP(this IEnumerable<ILTComponent> container, string caption)
		{
			if (container == null || string.IsNullOrEmpty(caption))
			{
				return(null);
			}
			
			// Spaces and underscores count as equal and case is ignored, so "main road" matches a
			// caption "MAIN_ROAD"; items with empty captions are skipped, and the first match
			// wins.
			caption = caption.Replace(' ', '_');
			foreach (ILTComponent item in container)
			{
				if (!string.IsNullOrEmpty(item.Caption))
				{
					if (string.Equals(item.Caption.Replace(' ', '_'), caption, StringComparison.InvariantCultureIgnoreCase))
					{
						return(item);
					}
				}
			}
			return(null);
		}
	}
}
