using System;
using System.Collections.Generic;

namespace BriveVik.Common.Collections
{
	public class ObjectCounter< T >
	{
		public void Clear()
		{
			this.m_hashtable.Clear();
		}

		/// <summary>
		/// Returns the new count for t; nulls are tallied apart because the dictionary takes no
		/// null key.
		/// </summary>
		public int Add( T t )
		{
			// null habe ich im Dictionary nicht drin und der GetCount liefert mir Exceptions...
			if ( t == null )
			{
				m_nCntNull++;
				return m_nCntNull;
			}

			int nCount = this.GetCount( t ) + 1;

			this.m_hashtable[ t ] = nCount;

			return nCount;
		}

		public void AddRange( IEnumerable< T > ts )
		{
			foreach ( T t in ts )
			{
				this.Add( t );
			}
		}

		public void Remove( T t )
		{
			if ( t == null )
			{
				m_nCntNull--;
				return;
			}

			// An unseen value is stored as -1; counts are never dropped at zero, so GetValues
			// still lists values removed down to zero.
			this.m_hashtable[ t ] = this.GetCount( t ) - 1;
		}

		public int GetCount( T t )
		{
			if ( t == null )
			{
				return m_nCntNull;
			}

			// Im Destructor hat der GC schonmal alles leer gemacht
			// Probleme tauchen sonst zb im VirusUpdateForm auf
			int n;
			
			if ( !m_hashtable.TryGetValue( t, out n ) )
			{
				return 0;
			}
			
			return n;
		}

		public IEnumerable< T > GetValues()
		{
			if ( m_nCntNull != 0 )
			{
				yield return default( T );
			}

			foreach ( T t in this.m_hashtable.Keys )
			{
				yield return t;
			}
		}

		/// <summary>
		/// Only positive counts win, and ties keep the first found; null counts are ignored, and if
		/// none are above zero, default(T) is returned.
		/// </summary>
		public T MaxCountValue
		{
			get
			{
				int nMax = 0;
				T res = default( T );

				foreach ( KeyValuePair< T, int > kvp in this.m_hashtable )
				{
					if ( kvp.Value > nMax )
					{
						res = kvp.Key;
						nMax = kvp.Value;
					}
				}

				return res;
			}
		}

		#region member vars
		private Dictionary< T, int > m_hashtable = new Dictionary< T, int >();
		#endregion
		#region Implementation
		/// <summary>
		/// Zählt wieviele Aufrufe auf NULL Objekte passieren.
		/// </summary>
		private int m_nCntNull;
		#endregion
	}
}
