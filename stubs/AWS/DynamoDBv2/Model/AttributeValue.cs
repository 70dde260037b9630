// Stand-in for the AWS SDK's Amazon.DynamoDBv2.Model.AttributeValue: a string (S) or a number
// written as text (N), the two kinds the game stores.
using System.Globalization;

namespace Amazon.DynamoDBv2.Model
{
	public class AttributeValue
	{
		public string S { get; set; }
		public string N { get; set; }

		internal AttributeValue Clone()
		{
			return new AttributeValue { S = S, N = N };
		}

		internal static bool TryNumber(string text, out decimal value)
		{
			return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>Orders two values of the same kind (numbers by value, strings by code point); null when they cannot be compared.</summary>
		internal static int? Compare(AttributeValue a, AttributeValue b)
		{
			if (a == null || b == null)
				return null;
			if (a.N != null && b.N != null)
			{
				decimal x, y;
				if (TryNumber(a.N, out x) && TryNumber(b.N, out y))
					return x.CompareTo(y);
				return null;
			}
			if (a.S != null && b.S != null)
				return string.CompareOrdinal(a.S, b.S);
			return null;
		}
	}
}
