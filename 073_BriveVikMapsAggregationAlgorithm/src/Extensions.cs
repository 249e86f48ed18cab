/*
 * List, Array and Dictionary extension methods under names such as GetSize, SetAtGrow and
 * RemoveKey, most of them forwarding to the matching built-in member; SetSize and SetAtGrow add
 * growing and shrinking on top.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms {

	public static class Extensions
	{
		public static int GetSize<T>( this List<T> list ) {
			return list.Count;
		}
		public static int GetCount<T>( this List<T> list ) {
			return list.Count;
		}

		public static bool IsEmpty<T>( this List<T> list ) {
			return list.Count == 0;
		}

		public static void RemoveAll<T>( this List<T> list ) {
			list.Clear();
		}

		/// <summary>
		/// Grows by appending new T() instances or shrinks by cutting the tail; e.g. a 2-item list
		/// with newsize 4 gets two default-constructed items appended.
		/// </summary>
		public static void SetSize<T>( this List<T> list, int newsize, int increment=1 ) where T : new() {
			if( newsize == 0 ) {
				list.Clear();
			}
			else if( newsize > list.Count ) {
				for( int i = list.Count; i < newsize; i++ ) {
					list.Add( new T() );
				}							
			}
			else if( newsize < list.Count ) {
				list.RemoveRange( newsize, list.Count - newsize );
			}
			// Count already equals newsize here, so setting Capacity never drops it below Count.
			list.Capacity = newsize;
		}

		public static void Append<T>( this List<T> list, List<T> other ) {
			list.AddRange( other );
		}

		public static T GetAt<T>( this List<T> list, int index ) {
			return list[ index ];
		}

		public static T GetAt<T>( this List<T> list, uint index ) {
			return list[ (int) index ];
		}

		public static void SetAt<T>( this List<T> list, int index, T obj ) {
			list[ index ] = obj;
		}

		/// <summary>
		/// An index at or past Count first grows the list to index+1 with new T() fillers; e.g.
		/// index 5 on a 3-item list adds items 3 to 5, then overwrites item 5.
		/// </summary>
		public static void SetAtGrow<T>( this List<T> list, int index, T obj ) where T : new() {
			if( index >= list.Count ) {
				list.SetSize( index + 1 );
			}
			list[ index ] = obj;
		}

		public static void SetAtGrow<T>( this List<T> list, uint index, T obj ) where T : new() {
			list.SetAtGrow( (int) index, obj );
		}

		/// <summary>
		/// Negative indexes are rejected here; an index above Count is left for List.Insert to
		/// reject.
		/// </summary>
		public static void InsertAt<T>( this List<T> list, int index, T newElement ) {
			if( index< 0 )
				throw new ArgumentOutOfRangeException( "List<T>.InsertAt(index, ...)" );
			list.Insert( index, newElement );
		}

		public static void RemoveAt<T>( this List<T> list, uint index ) {
			list.RemoveAt( (int) index );
		}

		public static int GetSize( this Array arr ) {
			return arr.Length;
		}

		public static void RemoveAll<K, V>(this Dictionary<K, V> dict) {
			dict.Clear();
		}

		public static bool IsEmpty<K, V>(this Dictionary<K, V> dict) {
			return dict.Count == 0;
		}

		public static void RemoveKey<K, V>(this Dictionary<K, V> dict, K key) {
			dict.Remove(key);
		}
	}
}
