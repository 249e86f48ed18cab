/*
 * Holds a list of objects presented together through MergedObjectsProvider. The static constructor
 * attaches that provider to the MergedObjects type, and the collection constructors also attach it
 * to each instance. MergeMode keeps the enum's default unless one is passed in. PropertyCount
 * builds a new MergedObjectsTypeDescriptor on every read to count properties.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace BriveVik.Common.PropertyGrid
{
	public class MergedObjects
	{
		public MergedObjects()
		{
		}

		public MergedObjects(IEnumerable objects)
		{
			Objects.AddRange(objects.Cast<object>());
			TypeDescriptor.AddProvider(new MergedObjectsProvider(), this);
		}

		public MergedObjects(IEnumerable objects, MergeModes mode)
			: this(objects)
		{
			m_mergeMode = mode;
		}

		static MergedObjects()
		{
			TypeDescriptor.AddProvider(new MergedObjectsProvider(), typeof(MergedObjects));
		}

		private List<object> m_objects = new List<object>();
		public List<object> Objects
		{
			get { return m_objects; }
		}

		private MergeModes m_mergeMode;
		public MergeModes MergeMode
		{
			get { return m_mergeMode; }
		}

		public int PropertyCount
		{
			get
			{
				MergedObjectsTypeDescriptor type = new MergedObjectsTypeDescriptor(this);
				return type.GetProperties().Count;
			}
		}
	}
}
