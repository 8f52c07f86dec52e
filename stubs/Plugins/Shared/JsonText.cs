// Shared by the stand-ins for the SDKs' bundled MiniJSON parsers (Facebook.MiniJSON, UnityEngine.Purchasing.MiniJson)
// and SimpleJSON: JSON text to Dictionary<string,object> / List<object> / long / double / string / bool / null and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal static class JsonText
{
    public static object Parse(string json)
    {
        if (json == null) return null;
        int i = 0;
        try
        {
            object v = Value(json, ref i);
            Space(json, ref i);
            return i == json.Length ? v : null;
        }
        catch (FormatException) { return null; }
        catch (IndexOutOfRangeException) { return null; }
    }

    static void Space(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

    static object Value(string s, ref int i)
    {
        Space(s, ref i);
        char c = s[i];
        if (c == '{')
        {
            var d = new Dictionary<string, object>();
            i++; Space(s, ref i);
            if (s[i] == '}') { i++; return d; }
            while (true)
            {
                Space(s, ref i);
                string k = Str(s, ref i);
                Space(s, ref i);
                if (s[i++] != ':') throw new FormatException();
                d[k] = Value(s, ref i);
                Space(s, ref i);
                if (s[i] == ',') { i++; continue; }
                if (s[i++] == '}') return d;
                throw new FormatException();
            }
        }
        if (c == '[')
        {
            var l = new List<object>();
            i++; Space(s, ref i);
            if (s[i] == ']') { i++; return l; }
            while (true)
            {
                l.Add(Value(s, ref i));
                Space(s, ref i);
                if (s[i] == ',') { i++; continue; }
                if (s[i++] == ']') return l;
                throw new FormatException();
            }
        }
        if (c == '"') return Str(s, ref i);
        if (Word(s, ref i, "true")) return true;
        if (Word(s, ref i, "false")) return false;
        if (Word(s, ref i, "null")) return null;
        int start = i;
        while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
        string n = s.Substring(start, i - start);
        if (n.Length == 0) throw new FormatException();
        if (n.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(n, NumberStyles.Integer, CultureInfo.InvariantCulture, out long lv)) return lv;
        return double.Parse(n, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    static bool Word(string s, ref int i, string w)
    {
        if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
        i += w.Length;
        return true;
    }

    static string Str(string s, ref int i)
    {
        if (s[i++] != '"') throw new FormatException();
        var sb = new StringBuilder();
        while (true)
        {
            char c = s[i++];
            if (c == '"') return sb.ToString();
            if (c != '\\') { sb.Append(c); continue; }
            c = s[i++];
            switch (c)
            {
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
                default: sb.Append(c); break;
            }
        }
    }

    public static string Serialize(object o)
    {
        var sb = new StringBuilder();
        Write(sb, o);
        return sb.ToString();
    }

    static void Write(StringBuilder sb, object o)
    {
        switch (o)
        {
            case null: sb.Append("null"); break;
            case string s: Quote(sb, s); break;
            case bool b: sb.Append(b ? "true" : "false"); break;
            case IDictionary d:
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in d)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Quote(sb, e.Key.ToString());
                    sb.Append(':');
                    Write(sb, e.Value);
                }
                sb.Append('}');
                break;
            case IEnumerable l:
                sb.Append('[');
                bool f = true;
                foreach (object v in l)
                {
                    if (!f) sb.Append(',');
                    f = false;
                    Write(sb, v);
                }
                sb.Append(']');
                break;
            case char ch: Quote(sb, ch.ToString()); break;
            case float fl: sb.Append(fl.ToString("R", CultureInfo.InvariantCulture)); break;
            case double db: sb.Append(db.ToString("R", CultureInfo.InvariantCulture)); break;
            case IConvertible cv when o.GetType().IsPrimitive || o is decimal: sb.Append(cv.ToString(CultureInfo.InvariantCulture)); break;
            default: Quote(sb, o.ToString()); break;
        }
    }

    static void Quote(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }
}
