/*
 * Turns a tree of .NET values into JSON text by recursive descent. Encode starts one
 * StringBuilder, and Write appends each value by its type, recursing into dictionary values and
 * list items. WriteString escapes both keys and string values.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSONEncoder
    {
        /// <summary>
        /// Writes JSON for dictionaries (objects), lists (arrays), strings, numbers, booleans and null.
        /// </summary>
        public static string Encode(object obj)
        {
            var builder = new StringBuilder();
            Write(builder, obj);
            return builder.ToString();
        }

        static void Write(StringBuilder builder, object obj)
        {
            // Order matters: a string is also IEnumerable and a dictionary enumerates too, so both
            // are tested before the general IEnumerable case, or they would print as arrays.
            if (obj == null)
            {
                builder.Append("null");
            }
            else if (obj is string)
            {
                WriteString(builder, (string)obj);
            }
            else if (obj is bool)
            {
                builder.Append((bool)obj ? "true" : "false");
            }
            else if (obj is IDictionary)
            {
                var separator = "";
                builder.Append('{');
                foreach (DictionaryEntry entry in (IDictionary)obj)
                {
                    builder.Append(separator);
                    // Keys become strings with the invariant culture, so an integer key 5 writes
                    // "5".
                    WriteString(builder, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    builder.Append(':');
                    Write(builder, entry.Value);
                    // The separator is empty only before the first entry, giving {"a":1,"b":2}
                    // with no trailing comma.
                    separator = ",";
                }
                builder.Append('}');
            }
            else if (obj is IEnumerable)
            {
                var separator = "";
                builder.Append('[');
                foreach (object item in (IEnumerable)obj)
                {
                    builder.Append(separator);
                    Write(builder, item);
                    separator = ",";
                }
                builder.Append(']');
            }
            else
            {
                // Numbers and any other type go through the invariant culture, so 1.5 prints
                // unquoted as 1.5 whatever the machine's locale.
                builder.Append(Convert.ToString(obj, CultureInfo.InvariantCulture));
            }
        }

        static void WriteString(StringBuilder builder, string value)
        {
            builder.Append('"');
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            builder.AppendFormat("\\u{0:x4}", (int)c);
                        else
                            builder.Append(c);
                        break;
                }
            }
            builder.Append('"');
        }
    }
}
