// Stand-in for the Small Basic runtime library: Primitive, the one value type that a program uses.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.SmallBasic.Library
{
	// A number, a text or an array; an empty value is an empty text. Numbers are kept as text.
	public struct Primitive
	{
		readonly string text;
		readonly Dictionary<string, Primitive> array;

		Primitive(decimal number)
		{
			text = number.ToString("G29", CultureInfo.InvariantCulture);
			array = null;
		}

		Primitive(string text, Dictionary<string, Primitive> array)
		{
			this.text = text;
			this.array = array;
		}

		// The number held, or null for a text.
		internal decimal? Number
		{
			get { decimal number; return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : (decimal?)null; }
		}

		// The number held as a whole number, as sizes, positions and counts are.
		internal int Whole
		{
			get { return (int)(Number ?? 0); }
		}

		public static implicit operator Primitive(int value)
		{
			return new Primitive(value);
		}

		public static implicit operator Primitive(string value)
		{
			return new Primitive(value, null);
		}

		public static implicit operator Primitive(bool value)
		{
			return value ? "True" : "False";
		}

		public static Primitive operator +(Primitive a, Primitive b)
		{
			return a.Number.HasValue && b.Number.HasValue ? new Primitive(a.Number.Value + b.Number.Value) : a.ToString() + b.ToString();
		}

		public static Primitive operator -(Primitive a, Primitive b)
		{
			return new Primitive((a.Number ?? 0) - (b.Number ?? 0));
		}

		public static Primitive operator *(Primitive a, Primitive b)
		{
			return new Primitive((a.Number ?? 0) * (b.Number ?? 0));
		}

		public static Primitive operator /(Primitive a, Primitive b)
		{
			return new Primitive((a.Number ?? 0) / (b.Number ?? 0));
		}

		// Numbers compare as numbers, anything else as text ignoring case.
		static int Compare(Primitive a, Primitive b)
		{
			return a.Number.HasValue && b.Number.HasValue ? a.Number.Value.CompareTo(b.Number.Value) : string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		public static bool operator <(Primitive a, Primitive b) { return Compare(a, b) < 0; }
		public static bool operator <=(Primitive a, Primitive b) { return Compare(a, b) <= 0; }
		public static bool operator >(Primitive a, Primitive b) { return Compare(a, b) > 0; }
		public static bool operator >=(Primitive a, Primitive b) { return Compare(a, b) >= 0; }
		public static bool operator ==(Primitive a, Primitive b) { return Compare(a, b) == 0; }
		public static bool operator !=(Primitive a, Primitive b) { return Compare(a, b) != 0; }

		public override string ToString()
		{
			return text ?? "";
		}

		public static bool ConvertToBoolean(Primitive value)
		{
			return value == "True";
		}

		public static Primitive op_And(Primitive a, Primitive b)
		{
			return ConvertToBoolean(a) && ConvertToBoolean(b);
		}

		public static Primitive GetArrayValue(Primitive array, Primitive index)
		{
			Primitive value;
			return array.array != null && array.array.TryGetValue(index.ToString(), out value) ? value : new Primitive();
		}

		// Arrays are values: the array handed in stays as it was.
		public static Primitive SetArrayValue(Primitive value, Primitive array, Primitive index)
		{
			var entries = array.array == null ? new Dictionary<string, Primitive>() : new Dictionary<string, Primitive>(array.array);
			entries[index.ToString()] = value;
			return new Primitive(null, entries);
		}
	}
}
