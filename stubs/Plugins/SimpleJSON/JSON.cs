// Stands in for SimpleJSON: JSON.Parse gives a JSONNode over the parsed value (objects by key, arrays by index, Value and As*).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly object value;

        internal JSONNode(object value) { this.value = value; }

        public JSONNode this[string key]
        {
            // A missing key gives null in this stub; SimpleJSON's JSONObject returns a
            // lazy-creator node that compares equal to null.
            get { return value is Dictionary<string, object> d && d.TryGetValue(key, out object v) ? new JSONNode(v) : null; }
        }

        public JSONNode this[int index]
        {
            get { return value is List<object> l && index >= 0 && index < l.Count ? new JSONNode(l[index]) : null; }
        }

        public string Value
        {
            get { return value is string s ? s : value is bool b ? (b ? "true" : "false") : value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value == null ? "" : ToString(); }
        }

        public int AsInt { get { double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d); return (int)d; } }

        public override string ToString() { return JsonText.Serialize(value); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return new JSONNode(JsonText.Parse(aJSON)); }
    }
}
