#region Using Directives
using System;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Xml.Serialization;
using System.Xml.Schema;

using BriveVik.Common.List;
using BriveVik.Data.List;
using BriveVik.Data.Common;
#endregion


namespace BriveVik.Data.AbstractTables.KeyListHelper
{
	/// <summary>
	/// This IList has holds a IList wich is wrapped
	/// to reflect a IKeyList.
	/// This provides a way to return an KeyList from
	/// an Method that only can return IList. 
	/// </summary>
	public class KeyListWrapper:IKeyList
	{

		//this is the wrapped IList:
		IList m_innerList;

		//value holding the KeyColumnName:
		string m_keyColumn;

		/// <summary>
		/// Initializes a new instance of the KeyListWrapper class.
		/// </summary>
		/// <param name="innerList">The table to host.</param>
		/// <param name="keyColumn">The column to gain key-access on.</param>
		public KeyListWrapper(IList innerList,string keyColumn)
		{

			//arg check:
			if(	(innerList==null)||
				(keyColumn==null)	)
				throw new ArgumentNullException();
			
			//store data:
			m_innerList=innerList;
			m_keyColumn=keyColumn;

			//ITypedList-Check:
			if (GetAsTypedList()==null)
				throw new ArgumentException("innerList implementiert nicht ITypedList");

			// The key column must be a property of the list's items, so GetValue can read it
			// later; with a null argument the item properties of the list itself are returned.
			if(GetAsTypedList().GetItemProperties(null)[m_keyColumn]==null)
				throw new ArgumentException("keyColumn nicht vorhanden");

		}


		/// <summary>
		/// Wäre die eigentliche Cast-Operation. Wäre VB, wär`s 
		/// auch ein CType().
		/// </summary>
		/// <returns>Cast as ITypedList</returns>
		private ITypedList GetAsTypedList()
		{
			// Yields null when the inner list does not implement ITypedList; the constructor
			// rejects such lists, so later callers may use the result directly.
			return m_innerList as ITypedList;
		}






		/// <summary>
		/// Looks the key up through the DataSource behind the bound table. Returns null both when
		/// the row is missing and when the table is not DataSourceBasedIDataTable or has no
		/// DataSource, so a null here does not prove the key is absent.
		/// </summary>
		private static object GetValue(object key,DataTableBoundList dbt,string keyColumnName)
		{
				//fast-mode, ask the table directly:
		
				//try to somehow gain access to the
				//table. If possible:
				DataSourceBasedIDataTable dsbdt=dbt.Table as DataSourceBasedIDataTable;

				//when we dont got the table, return
				//a null reference:
				if (dsbdt==null) 
					return null;

				//gain access to datasource:
				DataSource ds=dsbdt.DataSource as DataSource;

				//if we didnt get, exit with 
				//a null reference:
				if (ds==null) 
					return null;

				//call the table to find
				//the row with the specified key.
				int pos=ds.Find(keyColumnName,key);

				//if we didnt find it,
				if (pos<0)
					return null;
		
				//get the row:
				return ds.Rows[pos];
		}

		/// <summary>
		/// Gets the value which is specified by the KeyColumnName
		/// property matches the specified value.
		/// </summary>
		/// <param name="key">Value for KeyColumnName.</param>
		/// <returns>Whole row with the specified key-value.</returns>
		public object GetValue(object key)
		{
			//first check the table:
			PropertyDescriptor pdKeyColumn=GetAsTypedList().GetItemProperties(null)[KeyColumnName];
			//check for invalid column:
			if (pdKeyColumn==null) 
				throw new Exception("KeyColumnName ist ungültig");



			//if the list is a table-bound list, use the fast-
			//search-feature:
			DataTableBoundList dbt=m_innerList as DataTableBoundList;
			// When the list is a DataTableBoundList a row found by the fast lookup is returned;
			// when the fast lookup returns null, the linear search below is tried.
			if (dbt!=null)
			{
				// Passing KeyColumnName rather than the descriptor means the DataSource matches on
				// the column name alone.
				object o=GetValue(key, dbt, KeyColumnName);
				if (o!=null)
					return o;
			}






			//slow-mode, search in the entire list

			//call the function for every item in
			//the list:
			for (int i=0;i<Count;i++)
			{
				//gain access:
				object o=this[i];

				//get value from column:
				object v=pdKeyColumn.GetValue(o);

				//compare:
				if (object.Equals(v,key))
					return o;
			}

			//nothing found:
			return null;
		}





		/// <summary>
		/// Gets the Name of the inner column
		/// that should be used as key.
		/// </summary>
		public string KeyColumnName
		{
			get{return m_keyColumn;}
		}





#region ITypedList Members

///<summary>
///Passes the call through to the inner ITypedList.
///</summary>
public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
{
	// Every ITypedList call assumes the inner list still implements ITypedList, which the
	// constructor checked.
	return GetAsTypedList().GetItemProperties(listAccessors);
}

///<summary>
///Passes the call through to the inner ITypedList.
///</summary>
public string GetListName(PropertyDescriptor[] listAccessors)
{
	return GetAsTypedList().GetListName(listAccessors);
}


#endregion

#region IList Members

///<summary>
///Implementation of IList. Passes all calls through to the
///inner list.
///</summary>
public int Add(object value)
{
	// The wrapper keeps no state of its own beyond the key column name, so all changes go straight
	// to the inner list and are seen by its other users.
	return m_innerList.Add (value);
}


///<summary>
///Implementation of IList. Passes all calls through to the
///inner list.
///</summary>
public void Clear()
{
	m_innerList.Clear ();
}

///<summary>
///Implementation of IList. Passes all calls through to the
///inner list.
///</summary>
public bool Contains(object value)
{
	return m_innerList.Contains (value);
}

///<summary>
///Implementation of IList. Passes all calls through to the
///inner list.
///</summary>
public int IndexOf(object value)
{
	return m_innerList.IndexOf (value);
}

///<summary>
///Implementation of IList. Passes all calls through to the
///inner list.
///</summary>
public void Insert(int index, object value)
{
	m_innerList.Insert (index,value);
}

///<summary>
///Implementation of IList. Passes all calls through to the
///inner list.
///</summary>
public bool IsFixedSize
{
	get {return m_innerList.IsFixedSize;}
}

///<summary>
///Implementation of IList. Passes all calls through to the
///inner list.
///</summary>
public bool IsReadOnly
{
	get {return m_innerList.IsReadOnly;}
}

///<summary>
///Implementation of IList. Passes all calls through to the
///inner list.
///</summary>
public void Remove(object value)
{
	m_innerList.Remove (value);
}

///<summary>
///Implementation of IList. Passes all calls through to the
///inner list.
///</summary>
public void RemoveAt(int index)
{
	m_innerList.RemoveAt(index);
}

///<summary>
///Implementation of IList. Passes all calls through to the
///inner list.
///</summary>
public object this[int index]
{
	// Items are returned unchanged; the key lookup reads the key column from these same objects.
	get {return m_innerList[index];}
	set {m_innerList[index]=value;}
}

#endregion

#region ICollection Members

///<summary>
///Implementation of ICollection. Passes all calls through to the
///inner list.
///</summary>
public void CopyTo(Array array, int index)
{
	m_innerList.CopyTo (array,index);
}

///<summary>
///Implementation of ICollection. Passes all calls through to the
///inner list.
///</summary>
public int Count
{
	// The linear search in GetValue bounds its loop by this count, so it reflects the inner list
	// at the moment of each step.
	get {return m_innerList.Count;}
}

///<summary>
///Implementation of ICollection. Passes all calls through to the
///inner list.
///</summary>
public bool IsSynchronized
{
	get {return m_innerList.IsSynchronized;}
}

///<summary>
///Implementation of ICollection. Passes all calls through to the
///inner list.
///</summary>
public object SyncRoot
{
	get {return m_innerList.SyncRoot;}
}

#endregion

#region IEnumerable Members

///<summary>
///Implementation of IEnumerable. Passes all calls through to the
///inner list.
///</summary>
public IEnumerator GetEnumerator()
{
	return m_innerList.GetEnumerator ();
}

#endregion
}
}
