/*
 * An ArrayList that also serves as ILayerElements, so elements can be fetched by position or by
 * key. An optional IndexToKeyMapper translates between keys and positions; without one, a key is
 * the position itself.
 */
using System;
using System.Collections;
using BriveVik.Data.Common.Indexing;

namespace BriveVik.Maps.Providers.Collections
{
	/// <summary>
	/// eine Basisklasse zum Verwalten von Ebenenelementen in einer typsicheren und mehrfach implementierten ArrayList-Variante
	/// </summary>
	public class ElementList : ArrayList, ILayerElements
	{
		IndexToKeyMapper mapper;

		#region** Construction **

		/// <summary>
		/// Leerer Konstruktor
		/// </summary>
		public ElementList()
		{
		}

		public ElementList(IndexToKeyMapper mpr)
		{
			this.mapper = mpr;
		}

		#endregion

		#region** Properties **

		public LayerElementsRanges Range { get; set; } = LayerElementsRanges.AsRequested;

		#endregion

		#region ** ILayerElements Member **

		uint ILayerElements.Count
		{
			get { return (uint)Count; }
		}

		public object IndexToKey(UInt32 n)
		{
			if (this.mapper != null)
			{
				return this.mapper.IndexToKey((int)n);
			}
            return n;
		}

		ILayerElement ILayerElements.this[UInt32 n]
		{
			get { return this[(int)n] as ILayerElement; }
		}

		/// <summary>
		/// With a mapper, an unknown key (KeyToIndex returns -1) gives null; without one, the key
		/// is converted to int, so 3u or "3" both read item 3. Items that are not ILayerElement
		/// also give null.
		/// </summary>
		ILayerElement ILayerElements.this[object o]
		{
			get
			{
				int i = 0;
				if (this.mapper != null)
				{
					i = this.mapper.KeyToIndex(o);
					if (i == -1)
					{
						return null;
					}
				}

				return this[mapper == null ? Convert.ToInt32(o) : i] as ILayerElement;
			}
		}
		#endregion
	}
}
