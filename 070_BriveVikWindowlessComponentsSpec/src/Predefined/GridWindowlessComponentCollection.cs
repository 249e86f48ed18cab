using System;
using System.Collections;
using BriveVik.Common.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>
	/// A collection which contains the windowless components of a <see cref="Grid"/>.
	/// </summary>
	public class GridWindowlessComponentCollection : WindowlessComponentCollection
	{
		#region Constructors

		/// <summary>Initializes a new instance of the <see cref="GridWindowlessComponentCollection"/> class.</summary>
		/// <param name="grid">The grid.</param>
		public GridWindowlessComponentCollection( Grid grid )
			: base( grid )
		{
		}

		#endregion
		#region Methods

		/// <summary>(Internal use only) Removes a windowless component from the collection.</summary>
		/// <param name="wc">The windowless component to remove.</param>
		public void RemoveCore( WindowlessComponent wc )
		{
			int nIndex = IndexOf( wc );

			if ( nIndex >= 0 )
				RemoveAtCore( nIndex );
		}

		/// <summary>(Internal use only) Removes the windowless component at the specified position from the collection.</summary>
		/// <param name="n">The zero-based index of the windowless component to remove. </param>
		public void RemoveAtCore( int n )
		{
			if ( n < 0 || n >= m_liste.Count )
				throw new ArgumentOutOfRangeException( "n" );

			// The element is read before removal so its Parent can be cleared after it leaves the
			// list.
			WindowlessComponent wc = (WindowlessComponent) m_liste[ n ];

			m_liste.RemoveAt( n );

			if ( wc != null )
				wc.Parent = null;
		}

		/// <summary>(Internal use only) Removes the windowless components specified in <paramref name="wcs"/> from the collection.</summary>
		/// <remarks><note type="implementnotes">The code assumes that <paramref name="wcs"/> is a <see cref="ISet{WindowlessComponent}"/>.</note></remarks>
		/// <param name="wcs">The list of windowless components to remove. (Actually this is more a set than a list.)</param>
		public void RemoveMultiCore( IEnumerable<WindowlessComponent> wcs )
		{
			// Contains is called once per element, so a set keeps this linear; other enumerables
			// still work but are slower.
			TraceHelper.Assert( wcs is ISet<WindowlessComponent> );

			// Iterates backwards so removals do not shift the indexes still to be visited.
			for ( int i = Count - 1; i >= 0; i-- )
			{
				WindowlessComponent wc = this[ i ];

				if ( wc != null && wcs.Contains( wc ) )
					RemoveAtCore( i );
			}
		}

		#endregion
	}
}
