// Part of the stand-in for the AWS SDK's DynamoDBContext: maps a [DynamoDBTable] record class to
// items, as the SDK did. Stored members: the public read-write properties and public fields; an
// attribute is named after its member. Strings are S; numbers,
// enums (by value) and bools (1/0) are N. Null members are left out of the item.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Amazon.DynamoDBv2.Model;

namespace Amazon.DynamoDBv2.DataModel
{
	internal class ItemMapper
	{
		internal class Member
		{
			internal string Name;
			internal Type Type;
			internal Func<object, object> Get;
			internal Action<object, object> Set;
		}

		static readonly Dictionary<Type, ItemMapper> byType = new Dictionary<Type, ItemMapper>();

		internal readonly Type Type;
		internal readonly string TableName;
		internal readonly List<Member> Members = new List<Member>();
		internal Member Hash;
		internal Member Range;

		ItemMapper(Type type, string tableName)
		{
			Type = type;
			TableName = tableName;
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.GetGetMethod() == null || property.GetSetMethod() == null || property.GetIndexParameters().Length > 0)
					continue;
				Member member = Add(property, property.PropertyType);
				PropertyInfo p = property;
				member.Get = o => p.GetValue(o, null);
				member.Set = (o, v) => p.SetValue(o, v, null);
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.IsInitOnly)
					continue;
				Member member = Add(field, field.FieldType);
				FieldInfo f = field;
				member.Get = o => f.GetValue(o);
				member.Set = (o, v) => f.SetValue(o, v);
			}
			if (Hash == null)
				throw new InvalidOperationException("No hash key attribute defined on type " + type.FullName);
		}

		Member Add(MemberInfo info, Type type)
		{
			// The attribute always takes the member's own name in this stub, whose
			// DynamoDBProperty has no name argument; the SDK's DynamoDBProperty can give the
			// attribute a different name.
			Member member = new Member { Name = info.Name, Type = type };
			Members.Add(member);
			if (info.IsDefined(typeof(DynamoDBHashKeyAttribute), true))
				Hash = member;
			if (info.IsDefined(typeof(DynamoDBRangeKeyAttribute), true))
				Range = member;
			return member;
		}

		internal static ItemMapper For(Type type)
		{
			ItemMapper mapper;
			if (!byType.TryGetValue(type, out mapper))
			{
				DynamoDBTableAttribute table = (DynamoDBTableAttribute)Attribute.GetCustomAttribute(type, typeof(DynamoDBTableAttribute), true);
				if (table == null)
					throw new InvalidOperationException("Type " + type.FullName + " is unsupported, it has no DynamoDBTableAttribute");
				mapper = new ItemMapper(type, table.TableName);
				byType[type] = mapper;
			}
			return mapper;
		}

		/// <summary>The record class that maps a table, found among the loaded assemblies; null if none does.</summary>
		internal static ItemMapper ForTable(string tableName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic)
					continue;
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}
				foreach (Type type in types)
				{
					DynamoDBTableAttribute table = (DynamoDBTableAttribute)Attribute.GetCustomAttribute(type, typeof(DynamoDBTableAttribute), true);
					if (table != null && table.TableName == tableName)
						return For(type);
				}
			}
			return null;
		}

		internal static AttributeValue ToAttributeValue(object value, Type type)
		{
			if (value == null)
				return null;
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(string))
				return new AttributeValue { S = (string)value };
			if (type.IsEnum)
				return new AttributeValue { N = Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) };
			if (type == typeof(bool))
				return new AttributeValue { N = (bool)value ? "1" : "0" };
			if (type == typeof(float))
				return new AttributeValue { N = ((float)value).ToString("R", CultureInfo.InvariantCulture) };
			if (type == typeof(double))
				return new AttributeValue { N = ((double)value).ToString("R", CultureInfo.InvariantCulture) };
			if (type.IsPrimitive || type == typeof(decimal))
				return new AttributeValue { N = Convert.ToString(value, CultureInfo.InvariantCulture) };
			// Any other member type makes the save throw in this stub, while the SDK's context
			// also stores DateTime values, byte arrays and collections such as List<string>.
			throw new InvalidOperationException("Type " + type.FullName + " is unsupported, it cannot be stored");
		}

		internal static object FromAttributeValue(AttributeValue value, Type type)
		{
			// Only the S and N forms are read here, so an attribute stored in any other form, such
			// as a list, a set or binary, gives null in this stub, whereas the SDK's context reads
			// those forms too.
			string text = value.S ?? value.N;
			if (text == null)
				return null;
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(string))
				return text;
			if (type.IsEnum)
			{
				long number;
				if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
					return Enum.ToObject(type, number);
				return Enum.Parse(type, text);
			}
			if (type == typeof(bool))
				return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		/// <summary>A key given to Load, turned into the key member's type and stored form.</summary>
		internal static AttributeValue KeyValue(object key, Member member)
		{
			if (key == null)
				return null;
			Type type = Nullable.GetUnderlyingType(member.Type) ?? member.Type;
			object converted;
			if (type == typeof(string))
				converted = Convert.ToString(key, CultureInfo.InvariantCulture);
			else if (type.IsEnum)
				converted = key is string ? Enum.Parse(type, (string)key) : Enum.ToObject(type, key);
			else
				converted = Convert.ChangeType(key, type, CultureInfo.InvariantCulture);
			return ToAttributeValue(converted, type);
		}

		internal Dictionary<string, AttributeValue> Key(object hashKey, object rangeKey)
		{
			Dictionary<string, AttributeValue> key = new Dictionary<string, AttributeValue>();
			key[Hash.Name] = KeyValue(hashKey, Hash);
			if (Range != null)
				key[Range.Name] = KeyValue(rangeKey, Range);
			return key;
		}

		/// <summary>The record's members by attribute name; a null member maps to null.</summary>
		internal Dictionary<string, AttributeValue> ToAttributes(object record)
		{
			Dictionary<string, AttributeValue> attributes = new Dictionary<string, AttributeValue>();
			foreach (Member member in Members)
				attributes[member.Name] = ToAttributeValue(member.Get(record), member.Type);
			return attributes;
		}

		internal object FromItem(Dictionary<string, AttributeValue> item)
		{
			object record = Activator.CreateInstance(Type);
			foreach (Member member in Members)
			{
				AttributeValue value;
				if (item.TryGetValue(member.Name, out value))
					member.Set(record, FromAttributeValue(value, member.Type));
			}
			return record;
		}
	}
}
