/*
 * Parses CSV lazily: the header row maps each column name to a public property of T, then each
 * later row yields a new T with its fields converted to the property types. ReadRow walks the
 * input character by character and tracks whether it is inside quotes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Xamarin.Forms.Renvetro.Utils {

    /// <summary>
    /// Reads comma separated rows into objects; the header row names the properties to fill. A
    /// quoted field may hold commas, line breaks and doubled quotes.
    /// </summary>
    public class CsvReader<T> where T : new() {

        private readonly TextReader reader;

        public CsvReader(TextReader reader) {
            this.reader = reader;
        }

        public IEnumerable<T> ReadAll() {
            var header = ReadRow();
            if (header == null)
                yield break;

            // A column with no matching property gets null and is skipped, so unknown columns are
            // ignored.
            var properties = new PropertyInfo[header.Count];
            for (int i = 0; i < header.Count; i++)
                properties[i] = typeof(T).GetRuntimeProperty(header[i].Trim());

            List<string> row;
            while ((row = ReadRow()) != null) {
                var item = new T();
                // A short row leaves the remaining properties at their defaults. Fields beyond the
                // header's columns are ignored.
                for (int i = 0; i < row.Count && i < properties.Length; i++) {
                    if (properties[i] != null)
                        properties[i].SetValue(item, Convert.ChangeType(row[i], properties[i].PropertyType));
                }
                yield return item;
            }
        }

        private List<string> ReadRow() {
            if (reader.Peek() < 0)
                return null;

            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            int c;
            while ((c = reader.Read()) >= 0) {
                char ch = (char)c;
                if (quoted) {
                    // Inside quotes, a doubled quote gives one literal quote and a single quote
                    // ends the quoting. So the input "a""b" gives a"b.
                    if (ch != '"')
                        field.Append(ch);
                    else if (reader.Peek() == '"')
                        field.Append((char)reader.Read());
                    else
                        quoted = false;
                }
                else if (ch == '"')
                    quoted = true;
                else if (ch == ',') {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else if (ch == '\r' || ch == '\n') {
                    // A CR LF pair is consumed as one line end, so Windows line endings do not
                    // produce empty rows.
                    if (ch == '\r' && reader.Peek() == '\n')
                        reader.Read();
                    break;
                }
                else
                    field.Append(ch);
            }
            // The last field is added after the loop, so an empty line gives a row with one empty
            // field.
            fields.Add(field.ToString());
            return fields;
        }
    }
}
