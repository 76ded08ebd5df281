using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Parse;
using Template.Core.Data;

namespace Template.Core.DataAccess
{
	/// <summary>
	/// Maps Parse records onto the app's data types through their [DataMember] column names.
	/// </summary>
	public static class ParseHelper
	{
		/// <summary>
		/// Fills each writable property from the column its [DataMember(Name)] names; a missing
		/// column leaves the property at its default, and a Parse file becomes a ReadOnlyParseFile.
		/// </summary>
		public static T ToObject<T> (this ParseObject record) where T : new ()
		{
			var obj = new T ();
			foreach (var property in typeof (T).GetProperties ().Where (p => p.CanWrite)) {
				var member = property.GetCustomAttribute<DataMemberAttribute> ();
				if (member == null || !record.ContainsKey (member.Name) || record[member.Name] == null)
					continue;
				property.SetValue (obj, convert (record[member.Name], property.PropertyType));
			}
			return obj;
		}

		static object convert (object value, Type type)
		{
			var file = value as ParseFile;
			if (file != null)
				return new ReadOnlyParseFile (file.Name, file.Url.ToString ());
			if (value is IList list)
				return list.Cast<object> ().Select (x => Convert.ToString (x)).ToList ();
			return Convert.ChangeType (value, Nullable.GetUnderlyingType (type) ?? type);
		}
	}
}
