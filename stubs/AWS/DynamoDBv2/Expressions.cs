// Part of the stand-in for the DynamoDB service: the expression forms the game writes.
// Conditions (key, filter and condition expressions): comparisons = <> < <= > >= between an
// attribute (a name or #name) and a :value or another attribute, joined by AND.
// Updates: "SET a = v", "SET a = a + v", "SET a = a - v" and "ADD a v" (numbers), comma-separated,
// every operand read from the item as it was before the update.
// Projections: a comma-separated list of attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using Amazon.DynamoDBv2.Model;

namespace Amazon.DynamoDBv2
{
	internal static class Expressions
	{
		class Parser
		{
			readonly List<string> tokens = new List<string>();
			int position;
			readonly Dictionary<string, string> names;
			readonly Dictionary<string, AttributeValue> values;

			internal Parser(string text, Dictionary<string, string> names, Dictionary<string, AttributeValue> values)
			{
				this.names = names;
				this.values = values;
				int i = 0;
				while (i < text.Length)
				{
					char c = text[i];
					if (char.IsWhiteSpace(c))
					{
						i++;
					}
					else if ((c == '<' || c == '>') && i + 1 < text.Length && (text[i + 1] == '=' || (c == '<' && text[i + 1] == '>')))
					{
						tokens.Add(text.Substring(i, 2));
						i += 2;
					}
					else if ("=<>+-,".IndexOf(c) >= 0)
					{
						tokens.Add(c.ToString());
						i++;
					}
					else
					{
						int start = i;
						while (i < text.Length && (char.IsLetterOrDigit(text[i]) || "_#:.".IndexOf(text[i]) >= 0))
							i++;
						if (i == start)
							throw Invalid("Invalid expression: unexpected character '" + c + "'");
						tokens.Add(text.Substring(start, i - start));
					}
				}
			}

			internal bool AtEnd
			{
				get { return position >= tokens.Count; }
			}

			internal string Peek()
			{
				return AtEnd ? null : tokens[position];
			}

			internal string Next()
			{
				if (AtEnd)
					throw Invalid("Invalid expression: unexpected end of input");
				return tokens[position++];
			}

			internal bool IsWord(string word)
			{
				return !AtEnd && string.Equals(tokens[position], word, StringComparison.OrdinalIgnoreCase);
			}

			internal string Path(string token)
			{
				if (token.StartsWith(":"))
					throw Invalid("Invalid expression: a value cannot stand where an attribute is expected: " + token);
				if (!token.StartsWith("#"))
					return token;
				string name;
				if (names == null || !names.TryGetValue(token, out name))
					throw Invalid("An expression attribute name used in the document path is not defined; attribute name: " + token);
				return name;
			}

			/// <summary>A :value, or the item's attribute (null when it has none).</summary>
			internal AttributeValue Operand(string token, Dictionary<string, AttributeValue> item)
			{
				if (token.StartsWith(":"))
				{
					AttributeValue value;
					if (values == null || !values.TryGetValue(token, out value))
						throw Invalid("An expression attribute value used in expression is not defined; attribute value: " + token);
					return value;
				}
				AttributeValue stored;
				return item.TryGetValue(Path(token), out stored) ? stored : null;
			}
		}

		/// <summary>
		/// Errors are plain Exceptions whose message starts with "ValidationException:", where the
		/// SDK throws an AmazonDynamoDBException carrying that error code.
		/// </summary>
		static Exception Invalid(string message)
		{
			return new Exception("ValidationException: " + message);
		}

		/// <summary>
		/// Only comparisons joined by AND are read; OR, NOT, parentheses, BETWEEN, IN and functions
		/// such as attribute_exists, which DynamoDB accepts, end in an Exception here.
		/// </summary>
		internal static bool Test(string expression, Dictionary<string, string> names, Dictionary<string, AttributeValue> values, Dictionary<string, AttributeValue> item)
		{
			Parser parser = new Parser(expression, names, values);
			bool result = true;
			while (true)
			{
				AttributeValue left = parser.Operand(parser.Next(), item);
				string op = parser.Next();
				AttributeValue right = parser.Operand(parser.Next(), item);
				int? order = AttributeValue.Compare(left, right);
				bool holds;
				switch (op)
				{
					case "=": holds = order == 0; break;
					case "<>": holds = order != 0; break;
					case "<": holds = order < 0; break;
					case "<=": holds = order <= 0; break;
					case ">": holds = order > 0; break;
					case ">=": holds = order >= 0; break;
					default: throw Invalid("Invalid expression: unsupported operator " + op);
				}
				result = result && holds;
				if (parser.AtEnd)
					return result;
				if (!parser.IsWord("AND"))
					throw Invalid("Invalid expression: unexpected token " + parser.Peek());
				parser.Next();
			}
		}

		static decimal Number(AttributeValue value)
		{
			if (value == null)
				throw Invalid("The provided expression refers to an attribute that does not exist in the item");
			decimal number;
			if (value.N == null || !AttributeValue.TryNumber(value.N, out number))
				throw Invalid("An operand in the update expression has an incorrect data type");
			return number;
		}

		/// <summary>
		/// A decimal holds about 28 significant digits, fewer than the 38 that DynamoDB keeps for a
		/// number.
		/// </summary>
		static AttributeValue FromNumber(decimal number)
		{
			// Dividing by 1.000... drops trailing zeros, so 1.50 + 1 is stored as "2.5".
			decimal plain = number / 1.0000000000000000000000000000m;
			return new AttributeValue { N = plain.ToString(CultureInfo.InvariantCulture) };
		}

		internal static void Update(string expression, Dictionary<string, string> names, Dictionary<string, AttributeValue> values,
			Dictionary<string, AttributeValue> before, Dictionary<string, AttributeValue> after)
		{
			Parser parser = new Parser(expression, names, values);
			string clause = null;
			while (!parser.AtEnd)
			{
				// Only SET and ADD clauses are known here; DynamoDB's REMOVE and DELETE clauses
				// and SET functions such as if_not_exists are not handled.
				if (parser.IsWord("SET") || parser.IsWord("ADD"))
					clause = parser.Next().ToUpperInvariant();
				else if (clause == null)
					throw Invalid("Invalid UpdateExpression: unexpected token " + parser.Peek());
				string path = parser.Path(parser.Next());
				if (clause == "SET")
				{
					if (parser.Next() != "=")
						throw Invalid("Invalid UpdateExpression: expected =");
					AttributeValue value = parser.Operand(parser.Next(), before);
					if (parser.Peek() == "+" || parser.Peek() == "-")
					{
						string op = parser.Next();
						decimal left = Number(value);
						decimal right = Number(parser.Operand(parser.Next(), before));
						value = FromNumber(op == "+" ? left + right : left - right);
					}
					else if (value == null)
					{
						throw Invalid("The provided expression refers to an attribute that does not exist in the item");
					}
					after[path] = value.Clone();
				}
				else
				{
					decimal increment = Number(parser.Operand(parser.Next(), before));
					AttributeValue stored;
					before.TryGetValue(path, out stored);
					after[path] = FromNumber(stored == null ? increment : Number(stored) + increment);
				}
				if (parser.Peek() == ",")
					parser.Next();
			}
		}

		internal static Dictionary<string, AttributeValue> Project(string expression, Dictionary<string, string> names, Dictionary<string, AttributeValue> item)
		{
			if (string.IsNullOrEmpty(expression))
				return LocalTables.Copy(item);
			Parser parser = new Parser(expression, names, null);
			Dictionary<string, AttributeValue> projected = new Dictionary<string, AttributeValue>();
			while (!parser.AtEnd)
			{
				// A dotted name such as a.b is looked up as one flat attribute, where DynamoDB
				// reads it as a path into a nested map.
				string path = parser.Path(parser.Next());
				AttributeValue value;
				if (item.TryGetValue(path, out value))
					projected[path] = value.Clone();
				if (parser.Peek() == ",")
					parser.Next();
			}
			return projected;
		}
	}
}
