// Part of the stand-in for the DynamoDB service: the game's tables, kept in memory for the life of
// the process. A table's key attributes come from the game's [DynamoDBTable] record class of that
// name, or else from the first key a request gives for it; items with the same key replace each
// other. Key checks are the service's own: a key attribute must be present and not an empty string.
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;

namespace Amazon.DynamoDBv2
{
	internal class LocalTable
	{
		internal readonly List<Dictionary<string, AttributeValue>> Items = new List<Dictionary<string, AttributeValue>>();
		internal List<string> KeyNames;
		internal string RangeKey;
	}

	internal static class LocalTables
	{
		static readonly Dictionary<string, LocalTable> tables = new Dictionary<string, LocalTable>(StringComparer.Ordinal);

		internal static void Clear()
		{
			tables.Clear();
		}

		internal static LocalTable Get(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new Exception("ValidationException: Value null at 'tableName' failed to satisfy constraint: Member must not be null");
			LocalTable table;
			if (!tables.TryGetValue(name, out table))
			{
				table = new LocalTable();
				ItemMapper mapper = ItemMapper.ForTable(name);
				if (mapper != null)
				{
					table.KeyNames = new List<string> { mapper.Hash.Name };
					if (mapper.Range != null)
					{
						table.KeyNames.Add(mapper.Range.Name);
						table.RangeKey = mapper.Range.Name;
					}
				}
				tables[name] = table;
			}
			return table;
		}

		internal static Dictionary<string, AttributeValue> Copy(Dictionary<string, AttributeValue> item)
		{
			Dictionary<string, AttributeValue> copy = new Dictionary<string, AttributeValue>();
			foreach (KeyValuePair<string, AttributeValue> pair in item)
				copy[pair.Key] = pair.Value.Clone();
			return copy;
		}

		/// <summary>Checks a key (or, with wholeItem, an item holding its key) against the table's key attributes.</summary>
		internal static void CheckKey(LocalTable table, Dictionary<string, AttributeValue> key, bool wholeItem)
		{
			if (table.KeyNames == null)
			{
				if (wholeItem)
					return;
				table.KeyNames = key.Keys.ToList();
			}
			if (!wholeItem && (key.Count != table.KeyNames.Count || table.KeyNames.Any(n => !key.ContainsKey(n))))
				throw new Exception("ValidationException: The provided key element does not match the schema");
			foreach (string name in table.KeyNames)
			{
				AttributeValue value;
				if (!key.TryGetValue(name, out value) || value == null || (value.S == null && value.N == null))
					throw new Exception("ValidationException: One or more parameter values were invalid: Missing the key " + name + " in the item");
				if (value.S == string.Empty)
					throw new Exception("ValidationException: One or more parameter values are not valid. The AttributeValue for a key attribute cannot contain an empty string value. Key: " + name);
			}
		}

		static bool SameKey(LocalTable table, Dictionary<string, AttributeValue> item, Dictionary<string, AttributeValue> key)
		{
			foreach (string name in table.KeyNames)
			{
				AttributeValue value;
				if (!item.TryGetValue(name, out value) || AttributeValue.Compare(value, key[name]) != 0)
					return false;
			}
			return true;
		}

		/// <summary>The stored item with this key, or null.</summary>
		internal static Dictionary<string, AttributeValue> Find(LocalTable table, Dictionary<string, AttributeValue> key)
		{
			CheckKey(table, key, false);
			return table.Items.FirstOrDefault(i => SameKey(table, i, key));
		}

		/// <summary>Stores a copy of the item, replacing the one with the same key.</summary>
		internal static void Put(LocalTable table, Dictionary<string, AttributeValue> item)
		{
			CheckKey(table, item, true);
			Dictionary<string, AttributeValue> copy = Copy(item);
			int index = table.KeyNames == null ? -1 : table.Items.FindIndex(i => SameKey(table, i, item));
			if (index >= 0)
				table.Items[index] = copy;
			else
				table.Items.Add(copy);
		}
	}
}
