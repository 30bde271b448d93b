using System;
using System.Collections;
using System.Reflection;

namespace TalteLin.Xml {
	/// <summary>
	/// Sorts PropertyInfos by name.
	/// </summary>
	class PropertyInfoSorter: IComparer  {
		/// <summary>
		/// Ordering by Name gives reflected properties a fixed order, which the runtime does not
		/// promise on its own.
		/// </summary>
		public int Compare( Object x, Object y )  {
			PropertyInfo i1 = (PropertyInfo)x;  
			PropertyInfo i2 = (PropertyInfo)y;  
			return i1.Name.CompareTo(i2.Name);
		}
	}
	
	/// <summary>
	/// Sorts FieldInfos by name.
	/// </summary>
	class FieldInfoSorter: IComparer  {
		/// <summary>
		/// Fields are ordered by Name the same way, and a non-FieldInfo argument makes the cast
		/// throw.
		/// </summary>
		public int Compare( Object x, Object y )  {
			FieldInfo i1 = (FieldInfo)x;  
			FieldInfo i2 = (FieldInfo)y;  
			return i1.Name.CompareTo(i2.Name);
		}
	}
}
