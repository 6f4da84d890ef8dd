/*
 * Holds one JSON-shaped value in m_object (null, a scalar, a Dictionary<string, object> table or a
 * List<object> array) and converts it to and from other C# types and JSON text with LitJson. Every
 * incoming value passes through ConvertParamObject, which turns primitives, arrays, lists,
 * dictionaries, JsonData, LuaTable, reflected objects and strings holding JSON into that tree.
 * SetValue, Add and Merge then combine the result with the current content through MergeObject,
 * which promotes scalars and arrays into arrays or index-keyed tables. Reads go through GetValue
 * and TypeConvert, which coerce leniently: a collection stands for its first element, and numeric
 * or boolean text is parsed. CreateJsonText walks the tree with a JsonWriter, JsonToObject parses
 * text back, and in subclasses SetValue and GetValue first look for a public field named after the
 * key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// JsonTable
/// JSONロード、JSONセーブを汎用的に行うクラスです
/// 主にロード向けです
/// 使用できるデータタイプは bool, int, long, float, double, string, DateTimeと配列とテーブル
/// テーブルとは文字でインデックス登録を可能とし、1対多でデータを持つことの出来るデータ構造です
/// 配列やマッピングと同様にJSON形式で出力が可能です
/// 派生クラスにより、フィールドへの直接アクセスも可能です
/// </summary>
[Serializable]
public class JsonTable
{
    /// <summary>
    /// 保持しているデータ
    /// boolやdoubleやstringやDateTimeのオブジェクト
    /// 複合データとして<stirng, object>のDictionaryか<object>のListを使用
    /// </summary>
    private object m_object;

    #region Constructor
    public JsonTable()
    {
        Clear();
    }

    public JsonTable(object obj)
    {
        // Set routes through ConvertParamObject: an argument of the exact JsonTable type shares
        // its m_object instance with the new table, while dictionaries and lists are rebuilt into
        // fresh containers.
        Set(obj);
    }

    public JsonTable(string key, object value)
    {
        Clear();
        // On the empty content the merge yields a one-entry table, unless this is a subclass with
        // a public field named key, in which case the field is set and the content stays null.
        SetValue(key, value);
    }

    public static string CreateJsonText(object obj, bool recursion = true)
    {
        // Wraps obj in a temporary table so the same conversion and serialization rules apply; a
        // scalar such as 5 comes out as the one-element array text [5].
        return new JsonTable(obj).CreateJsonText(recursion);
    }
    #endregion

    #region Property
    /// <summary>データが空かどうかを返します</summary>
    public bool Empty
    {
        get { return Count == 0; }
    }

    /// <summary>
    /// データのエンティティの個数　配列の場合のみエンティイティ数を返します。それ以外は1ないし0を返します
    /// </summary>
    public int Count
    {
        // An empty table or array counts as zero, so Empty is true for them just as for null; any
        // scalar counts as 1.
        get
        {
            if (m_object == null)
            {
                return 0;
            }

            List<object> array = TryCastArray();
            if (array != null)
            {
                return array.Count;
            }

            Dictionary<string, object> table = TryCastTable();
            if (table != null)
            {
                return table.Count;
            }
            return 1;
        }
    }

    /// <summary>配列かどうかを返します</summary>
    public bool IsArray
    {
        get { return m_object is List<object>; }
    }

    /// <summary>オブジェクト（テーブル）かどうかを返します</summary>
    public bool IsObject
    {
        get { return m_object is Dictionary<string, object>; }
    }

    /// <summary>
    /// JsonTable[index]アクセス
    /// 整数値
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public object this[int index]
    {
        get { return GetValue(index); }
        // The int setter writes the key index.ToString(), so on an array it turns the content into
        // an index-keyed table: [a, b] after this[0] = c becomes {"0": c, "1": b}.
        set { SetValue(index, value); }
    }

    /// <summary>
    /// JsonTable[index]アクセス
    /// 文字列
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public object this[string key]
    {
        get { return GetValue(key); }
        set { SetValue(key, value); }
    }
    #endregion

    #region Command
    /// <summary>オブジェクトを含むすべてのタイプをセットします</summary>
    /// <param name="obj"></param>
    public void Set(object obj)
    {
        // Replaces the whole content rather than merging; for a JsonTable of the exact type the
        // inner object is shared, not copied.
        m_object = ConvertParamObject(obj);
    }

    /// <summary>セットされているオブジェクトを取得します</summary>
    public object Get()
    {
        // Returns the live internal object, so changes made to a returned dictionary or list
        // change this table.
        return m_object;
    }

    /// <summary>データをT型に変換します</summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T ConvertObject<T>()
    {
        // Empty content yields default(T) without calling TypeConvert, so ConvertInt on an empty
        // table gives 0 and ConvertString gives null. Otherwise TypeConvert coerces: a table {"a":
        // "7"} read with ConvertInt takes the first value the dictionary enumerates and parses it,
        // giving 7.
        if (m_object == null)
        {
            return default(T);
        }
        if (Type.GetTypeCode(typeof(T)) == TypeCode.Object)
        {
            return (T)TypeConvert(typeof(T), m_object);
        }
        else
        {
            return (T)TypeConvert(typeof(T), m_object);
        }
    }

    /// <summary>データを指定タイプに変換します</summary>
    /// <param name="str">Type.GetTypeのシリアライズ可能な形式</param>
    /// <returns></returns>
    public object ConvertObject(string str)
    {
        // The type is resolved by name with Type.GetType; null content is passed on and
        // TypeConvert returns null for it.
        Type type = Type.GetType(str);
        return TypeConvert(type, m_object);
    }

    public bool ConvertBool()
    {
        return ConvertObject<bool>();
    }

    public int ConvertInt()
    {
        return ConvertObject<int>();
    }

    public long ConvertLong()
    {
        return ConvertObject<long>();
    }

    public ulong ConvertULong()
    {
        return ConvertObject<ulong>();
    }

    public double ConvertDouble()
    {
        return ConvertObject<double>();
    }

    public string ConvertString()
    {
        return ConvertObject<string>();
    }

    public DateTime ConvertDateTime()
    {
        return ConvertObject<DateTime>();
    }

    public int[] ConvertIntArray()
    {
        return ConvertObject<int[]>();
    }

    public float[] ConvertFloatArray()
    {
        return ConvertObject<float[]>();
    }

    public long[] ConvertLongArray()
    {
        return ConvertObject<long[]>();
    }

    public string[] ConvertStringArray()
    {
        return ConvertObject<string[]>();
    }

    public JsonTable[] ConvertObjectTableArray()
    {
        return ConvertObject<JsonTable[]>();
    }

    /// <summary>objを統合します</summary>
    /// <param name="obj">配列Object, テーブルObject, JsonTable, JsonData</param>
    public void Merge(object obj)
    {
        // The argument is normalized first, and MergeObject may extend the current list or
        // dictionary in place: merging [c] into [a, b] yields [a, b, c], and merging a table
        // overwrites keys both sides share.
        m_object = MergeObject(m_object, ConvertParamObject(obj));
    }

    /// <summary>配列データの場合要素を増やすことができます</summary>
    /// <param name="obj"></param>
    public void Add(object obj)
    {
        // Unlike Merge, the value is wrapped in a one-element list first, so a list argument is
        // appended as one nested element instead of being concatenated. On null content the result
        // is a one-element array, on a scalar s it is [s, obj], and on a table the wrapper becomes
        // {"0": obj}, overwriting key "0".
        List<object> array = new List<object>();
        array.Add(ConvertParamObject(obj));
        m_object = MergeObject(m_object, array);
    }

    /// <summary>データをクリアします</summary>
    public void Clear()
    {
        m_object = null;
    }

    /// <summary>キーが存在するか確認します</summary>
    /// <param name="key"></param>
    public bool IsKey(string key)
    {
        // A key that exists but holds null reports false, the same as a missing key.
        return GetValue(key) != null;
    }

    /// <summary>キーが存在するか確認します</summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool IsKey(int index)
    {
        return GetValue(index) != null;
    }

    /// <summary>テーブルの場合はキーを指定して値をセットします、そうでない場合はキーを破棄し値を上書きします</summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SetValue(string key, object value)
    {
        // Subclasses expose their public fields as keys: when GetField finds one, the value is
        // coerced to the field's type with TypeConvert and the table content is left untouched.
        if (GetType() != typeof(JsonTable))
        {
            FieldInfo info = GetType().GetField(key);
            if (info != null)
            {
                //  キャスト
                info.SetValue(this, TypeConvert(info.FieldType, value));
                return;
            }
        }

        // Otherwise a one-entry table is merged in. On a table the key is added or overwritten; an
        // array is first converted to index keys; on a scalar 5, SetValue("a", 7) gives {"a": 7,
        // "0": 5}, and only key "0" replaces the scalar.
        Dictionary<string, object> table = new Dictionary<string, object>();
        table[key] = ConvertParamObject(value);
        m_object = MergeObject(m_object, table);
    }

    /// <summary>テーブルの場合はキーを指定して値をセットします、そうでない場合はキーを破棄し値を上書きします</summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SetValue(int index, object value)
    {
        // Integer keys reuse the string path via their decimal text, so on an array this converts
        // the content to an index-keyed table as the int indexer shows.
        SetValue(index.ToString(), value);
    }

    /// <summary>キーを指定して値を返します</summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public object GetValue(string key)
    {
        // As in SetValue, a subclass's public field with this name wins over any table entry with
        // the same key.
        if (GetType() != typeof(JsonTable))
        {
            FieldInfo info = GetType().GetField(key);
            if (info != null)
            {
                return info.GetValue(this);
            }
        }

        Dictionary<string, object> table = TryCastTable();
        if (table != null)
        {
            object ret;
            if (table.TryGetValue(key, out ret))
            {
                return ret;
            }
            return null;
        }

        // On an array the key must parse as an in-range index: "1" on [a, b] gives b, while "x" or
        // "5" give null.
        List<object> array = TryCastArray();
        if (array != null)
        {
            int index;
            if (int.TryParse(key, out index) && 0 <= index && index < array.Count)
            {
                return array[index];
            }
            return null;
        }

        // A scalar behaves as a one-element array reachable only through key "0".
        if (key == "0")
        {
            return m_object;
        }
        return null;
    }

    /// <summary>配列かテーブルの場合はインデックスを指定して値を返します、そうでない場合はデータを返します</summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public object GetValue(int index)
    {
        // The int overload does not consult subclass fields; it checks the array first, then a
        // table key such as "2", then index 0 for a scalar.
        List<object> array = TryCastArray();
        if (array != null)
        {
            if (0 <= index && index < array.Count)
            {
                return array[index];
            }
            return null;
        }

        Dictionary<string, object> table = TryCastTable();
        if (table != null)
        {
            object ret;
            if (table.TryGetValue(index.ToString(), out ret))
            {
                return ret;
            }
            return null;
        }

        if (index == 0)
        {
            return m_object;
        }
        return null;
    }

    public T GetObject<T>(string key)
    {
        // Missing keys and keys holding null both yield default(T), so GetInt gives 0 and GetBool
        // false rather than throwing.
        object v = GetValue(key);
        if (v == null)
        {
            return default(T);
        }
        // Non-null values are coerced by TypeConvert; for example GetInt on the value "3.9" parses
        // it as a double and truncates it to 3.
        return (T)TypeConvert(typeof(T), v);
    }

    public T GetObject<T>(int index)
    {
        object v = GetValue(index);
        if (v == null)
        {
            return default(T);
        }
        Type type = typeof(T);
        return (T)TypeConvert(type, v);
    }

    public bool GetBool(string key)
    {
        return GetObject<bool>(key);
    }

    public int GetInt(string key)
    {
        return GetObject<int>(key);
    }

    public long GetLong(string key)
    {
        return GetObject<long>(key);
    }

    public ulong GetULong(string key)
    {
        return GetObject<ulong>(key);
    }

    public double GetDouble(string key)
    {
        return GetObject<double>(key);
    }

    public string GetString(string key)
    {
        return GetObject<string>(key);
    }

    public DateTime GetDateTime(string key)
    {
        return GetObject<DateTime>(key);
    }

    public JsonTable GetObjectTable(string key)
    {
        // The JsonTable target wraps the entry in a new table, and ConvertParamObject rebuilds a
        // nested dictionary or list for it, so edits to the returned table do not reach this one.
        return GetObject<JsonTable>(key);
    }

    public int[] GetIntArray(string key)
    {
        return GetObject<int[]>(key);
    }

    public float[] GetFloatArray(string key)
    {
        return GetObject<float[]>(key);
    }

    public long[] GetLongArray(string key)
    {
        return GetObject<long[]>(key);
    }

    public string[] GetStringArray(string key)
    {
        return GetObject<string[]>(key);
    }

    public JsonTable[] GetObjectTableArray(string key)
    {
        return GetObject<JsonTable[]>(key);
    }

    public void Remove(string key)
    {
        // Removing the last entry of a table or array resets the content to null, so IsObject and
        // IsArray both turn false afterwards.
        Dictionary<string, object> table = TryCastTable();
        if (table != null)
        {
            table.Remove(key);
            if (table.Count == 0)
            {
                m_object = null;
            }
            return;
        }

        List<object> array = TryCastArray();
        if (array != null)
        {
            int index;
            // On an array the key is an index and later elements shift down after RemoveAt; a key
            // that does not parse is ignored, and an index outside the list makes RemoveAt throw.
            if (int.TryParse(key, out index))
            {
                array.RemoveAt(index);
                if (array.Count == 0)
                {
                    m_object = null;
                }
            }
            return;
        }

        // A scalar can be removed only through key "0"; other keys leave it in place.
        if (key == "0")
        {
            m_object = null;
        }
    }

    /// <summary>
    /// オブジェクトをJSON文字列にして返します
    /// </summary>
    public string CreateJsonText(bool recursion = true)
    {
        // Subclasses are first copied into a plain JsonTable, whose conversion combines the
        // subclass's reflected fields with the inherited content before serialization.
        if (GetType() != typeof(JsonTable))
        {
            JsonTable table = new JsonTable(this);
            return table.CreateJsonText(recursion);
        }

        // Tables and arrays are written by the recursive writer below; a scalar or null falls
        // through to JsonMapper wrapped in a one-element array.
        if (IsArray || IsObject)
        {
            JsonWriter writer = new JsonWriter();
            CreateJsonText(writer, m_object, recursion, true);
            return writer.ToString();
        }
        else
        {
            return JsonMapper.ToJson(new object[] { m_object });
        }
    }

    /// <summary>kvpのEnumlator</summary>
    /// <returns></returns>
    public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
    {
        // Tables yield their own pairs; arrays and scalars yield ("0", value), ("1", value) and so
        // on, with a scalar counting as one element. foreach can use this method even though the
        // class declares no IEnumerable interface.
        Dictionary<string, object> table = TryCastTable();
        if (table != null)
        {
            var e = table.GetEnumerator();
            while (e.MoveNext())
            {
                yield return e.Current;
            }
        }
        else
        {
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                object v = GetValue(i);
                if (v == null)
                {
                    // Enumeration stops at the first null element, so [a, null, b] yields only
                    // ("0", a).
                    yield break;
                }
                yield return new KeyValuePair<string, object>(i.ToString(), v);
            }
        }
    }

    /// <summary>このJsonTableの中身をLogに出力する</summary>
    public void Dump()
    {
        string str = "-----JsonTable Dump-----\n";
        // The recursive Dump builds the whole text first so it appears as a single Debug.Log
        // entry.
        str += Dump(string.Empty, string.Empty, m_object);
        Debug.Log(str);
    }

    private Dictionary<string, object> TryCastTable()
    {
        return m_object as Dictionary<string, object>;
    }

    private List<object> TryCastArray()
    {
        return m_object as List<object>;
    }
    #endregion

    #region private
    /// <summary>
    /// Each nesting level indents by four more spaces; name is the key or index of obj within its
    /// parent, and the root has an empty name.
    /// </summary>
    private string Dump(string add, string name, object obj)
    {
        string str = string.Empty;
        if (obj == null)
        {
            str = add + name + ":null\n";
        }
        else
        {
            // Container types are matched exactly, so any other type, including subclasses of
            // these collections, is printed with ToString.
            if (obj.GetType() == typeof(Dictionary<string, object>))
            {
                str += add + name + ":(Object){\n";
                foreach (var i in (obj as Dictionary<string, object>))
                {
                    str += Dump(add + "    ", i.Key, i.Value);
                }
                str += add + "}\n";
            }
            else if (obj.GetType() == typeof(List<object>))
            {
                str += add + name + ":(Array)[\n";
                for (int j = 0; j < (obj as List<object>).Count; j++)
                {
                    str += Dump(add + "    ", j.ToString(), (obj as List<object>)[j]);
                }
                str += add + "]\n";
            }
            else if (obj.GetType() == typeof(Hashtable))
            {
                str += add + name + ":(Hashtable){\n";
                foreach (DictionaryEntry i in (obj as Hashtable))
                {
                    str += Dump(add + "    ", (string)i.Key, i.Value);
                }
                str += add + "}\n";
            }
            else
            {
                str += add + name + ":" + obj.ToString() + "\n";
            }
        }
        return str;
    }

    /// <summary>dataの内容をwriterに書き込み</summary>
    /// <param name="writer"></param>
    /// <param name="data"></param>
    /// <param name="recursion"></param>
    /// <param name="first"></param>
    private static bool CreateJsonText(JsonWriter writer, object data, bool recursion, bool first)
    {
        // Null content or a null entry becomes the JSON literal null.
        if (data == null)
        {
            writer.Write(null);
            return true;
        }

        Type type = data.GetType();
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Object:
                if (type == typeof(Dictionary<string, object>))
                {
                    JsonWriter tmpWriter;
                    // With recursion on, every nested table or array is rendered into its own
                    // writer and written into the parent as a JSON string value, so {"a": {"b":
                    // 1}} comes out as {"a":"{\"b\":1}"}; the outermost container, marked by
                    // first, is written directly. With recursion off, nesting is written inline,
                    // and JsonToObject expands such string values again on reading.
                    if (recursion && !first)
                    {
                        tmpWriter = new JsonWriter();
                    }
                    else
                    {
                        tmpWriter = writer;
                    }

                    tmpWriter.WriteObjectStart();
                    foreach (var kvp in ((Dictionary<string, object>)data))
                    {
                        tmpWriter.WritePropertyName(kvp.Key);
                        CreateJsonText(tmpWriter, kvp.Value, recursion, false);
                    }
                    tmpWriter.WriteObjectEnd();

                    if (recursion && !first)
                    {
                        writer.Write(tmpWriter.ToString());
                    }
                    return true;
                }
                else if (type == typeof(List<object>))
                {
                    JsonWriter tmpWriter;
                    if (recursion && !first)
                    {
                        tmpWriter = new JsonWriter();
                    }
                    else
                    {
                        tmpWriter = writer;
                    }

                    tmpWriter.WriteArrayStart();
                    foreach (object i in (List<object>)data)
                    {
                        CreateJsonText(tmpWriter, i, recursion, false);
                    }
                    tmpWriter.WriteArrayEnd();

                    if (recursion && !first)
                    {
                        writer.Write(tmpWriter.ToString());
                    }
                    return true;
                }
                else if (type == typeof(JsonData))
                {
                    // writer直接ではうまくいかないので
                    JsonData json = (JsonData)data;
                    // JsonData is handled by kind: object, array and string values are written as
                    // the text json.ToJson() produces, numbers and booleans as typed values, and
                    // any other kind as null.
                    switch (json.GetJsonType())
                    {
                        default:
                        case JsonType.None:
                            writer.Write(null);
                            return true;

                        case JsonType.Object:
                        case JsonType.Array:
                        case JsonType.String:
                            writer.Write(json.ToJson());
                            return true;

                        case JsonType.Int:
                            writer.Write((int)json);
                            return true;

                        case JsonType.Long:
                            writer.Write((long)json);
                            return true;

                        case JsonType.Double:
                            writer.Write((double)json);
                            return true;

                        case JsonType.Boolean:
                            writer.Write((bool)json);
                            return true;
                    }
                }
                else
                {
                    // Any other object type is serialized by JsonMapper and embedded as a string
                    // value, not as nested JSON.
                    writer.Write(JsonMapper.ToJson(data));
                    return true;
                }
            case TypeCode.String:
                // Strings are written as they are, without looking for JSON inside them.
                writer.Write(data.ToString());
                return true;

            default:
                JsonType jsonType;
                // Remaining primitives are mapped by ConvertParamObject: char and small integer
                // types become int, uint and long become long, ulong and DateTime become strings,
                // float and decimal become double; kinds it does not map, such as DBNull, are
                // written as null.
                object objData = ConvertParamObject(data, out jsonType);
                switch (jsonType)
                {
                    case JsonType.None:
                    case JsonType.Object:
                    case JsonType.Array:
                    default:
                        writer.Write(null);
                        break;
                    case JsonType.String:
                        writer.Write((string)objData);
                        break;
                    case JsonType.Boolean:
                        writer.Write((bool)objData);
                        break;
                    case JsonType.Int:
                        writer.Write((int)objData);
                        break;
                    case JsonType.Long:
                        writer.Write((long)objData);
                        break;
                    case JsonType.Double:
                        writer.Write((double)objData);
                        break;
                }
                return true;
        }
    }

    /// <summary>
    /// Central coercion used by every reader. Null stays null and a value already of the target
    /// type is returned unchanged; otherwise enums go through GetEnum and the rest dispatch on the
    /// target's TypeCode.
    /// </summary>
    private static object TypeConvert(Type type, object data)
    {
        if (data == null)
        {
            return null;
        }
        else if (type == data.GetType())
        {
            return data;
        }
        else if (type.IsEnum)
        {
            return GetEnum(data, type);
        }
        else
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Empty: return null;
                case TypeCode.Object: return TypeConvertObject(type, data);
                case TypeCode.DBNull: return DBNull.Value;
                case TypeCode.Boolean: return GetBool(data);
                // The narrow integer types and char are read through GetInt and then cast, so
                // out-of-range numbers wrap in an unchecked context: 300 read as byte gives 44.
                case TypeCode.Char: return (char)(GetInt(data));
                case TypeCode.SByte: return (sbyte)(GetInt(data));
                case TypeCode.Byte: return (byte)(GetInt(data));
                case TypeCode.Int16: return (Int16)(GetInt(data));
                case TypeCode.UInt16: return (UInt16)(GetInt(data));
                case TypeCode.Int32: return GetInt(data);
                // uint is read through GetLong so values above int.MaxValue survive, while ulong
                // has its own path that parses large values kept as text.
                case TypeCode.UInt32: return (UInt32)(GetLong(data));
                case TypeCode.Int64: return GetLong(data);
                case TypeCode.UInt64: return GetULong(data);
                // float and decimal both pass through double, so a decimal carries no more
                // precision than a double does.
                case TypeCode.Single: return (float)(GetDouble(data));
                case TypeCode.Double: return GetDouble(data);
                case TypeCode.Decimal: return (decimal)(GetDouble(data));
                // DateTime values are stored as text by ConvertParamObject and parsed back here
                // with DateTime.TryParse; text that does not parse gives the default DateTime
                // instead of an error.
                case TypeCode.DateTime:
                    DateTime r;
                    if (DateTime.TryParse(GetString(data), out r)) { return r; }
                    else { return new DateTime(); }
                // String targets take the first element of a collection and call ToString on it,
                // so true comes back as "True".
                case TypeCode.String: return GetString(data);
                default: return data;
            }
        }
    }

    /// <summary>
    /// 内部で使用
    /// データをキャスト type に data に格納されているデータをできる限り変換して返します
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    private static object TypeConvertObject(Type type, object data)
    {
        // Called from TypeConvert for targets whose TypeCode is Object, after null data has been
        // ruled out; an object target gets the data unchanged.
        if (type == typeof(object) || type == data.GetType())
        {
            return data;
        }

        // Targets a JsonTable can be assigned to get a new table around the data, which rebuilds
        // nested dictionaries and lists rather than sharing them.
        if (type.IsAssignableFrom(typeof(JsonTable)))
        {
            return Convert.ChangeType(new JsonTable(data), type);
        }

        // Types implementing IJsonReplaceTypeBase are created with their parameterless constructor
        // and filled through their ReplaceType property, with the data coerced to that property's
        // type; ConvertParamObjectObject reads the same property on the way in.
        if (typeof(IJsonReplaceTypeBase).IsAssignableFrom(type))
        {
            object ret = Activator.CreateInstance(type);
            PropertyInfo info = type.GetProperty("ReplaceType");
            info.SetValue(ret, TypeConvert(info.PropertyType, data), null);
            return ret;
        }

        Dictionary<string, object> dictionary;

        #region Array
        // Array targets accept a list, a table whose keys are exactly "0" to Count-1, or a single
        // value, which becomes a one-element array; a table with other keys yields null. For
        // example {"0": "1", "1": 2.5} read as int[] gives [1, 2].
        if (type.IsArray)
        {
            List<object> list = data as List<object>;
            if (list == null)
            {
                dictionary = data as Dictionary<string, object>;
                if (dictionary != null)
                {
                    list = TryConvertArray(dictionary);
                    if (list == null)
                    {
                        return null;
                    }
                }
                else
                {
                    list = new List<object>();
                    list.Add(data);
                }
            }

            Type elementType = type.GetElementType();
            Array ret = Array.CreateInstance(elementType, list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                ret.SetValue(TypeConvert(elementType, list[i]), i);
            }
            return ret;
        }
        #endregion

        dictionary = data as Dictionary<string, object>;
        if (dictionary == null)
        {
            List<object> list = data as List<object>;
            #region IList
            // Non-table data bound for an IList target is loaded element by element into a new
            // instance, with a scalar treated as a one-element list.
            if (typeof(IList).IsAssignableFrom(type))
            {
                IList ret = Activator.CreateInstance(type) as IList;
                if (list == null)
                {
                    list = new List<object>();
                    list.Add(data);
                }

                // The element type comes from the first ICollection<T> interface the type reports,
                // falling back to object for non-generic lists such as ArrayList.
                Type valueType = new Func<Type>(() =>
                {
                    foreach (Type t in type.GetInterfaces())
                    {
                        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ICollection<>))
                        {
                            return t.GetGenericArguments()[0];
                        }
                    }
                    return typeof(object);
                }).Invoke();

                for (int i = 0; i < list.Count; i++)
                {
                    ret.Add(TypeConvert(valueType, list[i]));
                }
                return ret;
            }
            #endregion

            // Data reaching this point is turned into a table for the dictionary and object paths
            // below: a list becomes index keys and a scalar becomes {"0": data}.
            if (list != null)
            {
                dictionary = ConvertObject(list);
            }
            else
            {
                dictionary = new Dictionary<string, object>();
                dictionary.Add("0", data);
            }
        }

        #region Dictionary
        // Dictionary targets take key and value types from IDictionary<TKey, TValue>, or object
        // for non-generic ones, and each entry is coerced to them, so a key "1" becomes the int 1
        // for a Dictionary<int, T>.
        if (typeof(IDictionary).IsAssignableFrom(type))
        {
            IDictionary ret = Activator.CreateInstance(type) as IDictionary;
            Type[] types = new Func<Type[]>(() =>
            {
                foreach (var t in type.GetInterfaces())
                {
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IDictionary<,>))
                    {
                        return t.GetGenericArguments();
                    }
                }
                return new Type[] { typeof(object), typeof(object) };
            }).Invoke();

            PropertyInfo pKey = null;
            PropertyInfo pValue = null;

            // The Key and Value properties are looked up once from the first entry and reused,
            // since every entry comes from the same dictionary type.
            foreach (object kvp in dictionary)
            {
                if (pKey == null)
                {
                    pKey = kvp.GetType().GetProperty("Key");
                    pValue = kvp.GetType().GetProperty("Value");
                }

                object kvpKey = pKey.GetValue(kvp, null);
                object kvpValue = pValue.GetValue(kvp, null);

                // IDictionary.Add throws when two source keys coerce to the same target key, as
                // "1" and "01" do for int keys.
                ret.Add(
                    TypeConvert(types[0], kvpKey),
                    TypeConvert(types[1], kvpValue)
                    );
            }
            return ret;
        }
        #endregion

        if (dictionary != null)
        {
            #region Other Object
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            // Any other target is created with Activator.CreateInstance, so it needs a
            // parameterless constructor, and each key is bound in turn to a field of any
            // visibility, then a writable public property, then a public string indexer.
            object ret = Activator.CreateInstance(type);
            PropertyInfo indexer = null;
            bool indexerInit = false;
            foreach (KeyValuePair<string, object> kvp in dictionary)
            {
                FieldInfo info = type.GetField(kvp.Key, flags);
                if (info != null)
                {
                    info.SetValue(ret, TypeConvert(info.FieldType, kvp.Value));
                    continue;
                }

                PropertyInfo pInfo = type.GetProperty(kvp.Key, BindingFlags.Public | BindingFlags.Instance);
                if (pInfo != null && pInfo.CanWrite)
                {
                    pInfo.SetValue(ret, TypeConvert(pInfo.PropertyType, kvp.Value), null);
                    continue;
                }

                // インデクサーの使用
                if (indexerInit == false)
                {
                    // The string indexer is looked up at most once per call and discarded when it
                    // is read-only.
                    indexerInit = true;
                    indexer = type.GetProperty(
                        "Item",
                        BindingFlags.Public | BindingFlags.Instance,
                        null,
                        null,
                        new Type[] { typeof(string) },
                        null);
                    if (indexer != null && !indexer.CanWrite)
                    {
                        indexer = null;
                    }
                }
                if (indexer != null)
                {
                    indexer.SetValue(ret, TypeConvert(indexer.PropertyType, kvp.Value), new object[] { kvp.Key });
                }
                else
                {
                    // Keys that match none of the three targets are logged and skipped, so the
                    // remaining keys are still applied.
                    Debug.Log("セットできませんでした:" + kvp.Key + ":" + kvp.Value);
                }
            }
            return ret;
            #endregion
        }

        return data;
    }

    /// <summary>
    /// The scalar readers share one pattern: take the first element of a collection, normalize it
    /// with ConvertParamObject to learn its JSON kind, and parse strings with ConvertFromString.
    /// Here any non-zero number is true, so "0.0" is false and "2" is true; text that is neither a
    /// number nor a boolean gives false.
    /// </summary>
    private static bool GetBool(object data)
    {
        JsonType jsonType;
        data = ConvertParamObject(GetFirstObject(data), out jsonType);
        if (jsonType == JsonType.String)
        {
            data = ConvertFromString((string)data, out jsonType);
        }

        switch (jsonType)
        {
            case JsonType.Int:
                return ((int)data != 0);
            case JsonType.Long:
                return ((long)data != 0);
            case JsonType.Double:
                return ((double)data != 0);
            case JsonType.Boolean:
                return ((bool)data);
            default:
                return false;
        }
    }

    /// <summary>
    /// Longs and doubles are cast to int, so doubles truncate toward zero ("-1.7" gives -1) and
    /// longs beyond the int range wrap; true maps to 1, unparseable text and empty collections to
    /// 0.
    /// </summary>
    private static int GetInt(object data)
    {
        JsonType jsonType;
        data = ConvertParamObject(GetFirstObject(data), out jsonType);
        if (jsonType == JsonType.String)
        {
            data = ConvertFromString((string)data, out jsonType);
        }

        switch (jsonType)
        {
            case JsonType.Int:
                return (int)data;
            case JsonType.Long:
                return (int)(long)data;
            case JsonType.Double:
                return (int)(double)data;
            case JsonType.Boolean:
                return ((bool)data) ? 1 : 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Same rules as GetInt with a long result, so a value such as "5000000000" keeps its size.
    /// </summary>
    private static long GetLong(object data)
    {
        JsonType jsonType;
        data = ConvertParamObject(GetFirstObject(data), out jsonType);
        if (jsonType == JsonType.String)
        {
            data = ConvertFromString((string)data, out jsonType);
        }

        switch (jsonType)
        {
            case JsonType.Int:
                return (int)data;
            case JsonType.Long:
                return (long)data;
            case JsonType.Double:
                return (long)(double)data;
            case JsonType.Boolean:
                return ((bool)data) ? 1 : 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Text that parses as ulong is taken directly, covering values above long.MaxValue that
    /// ConvertParamObject stores as strings; anything else goes through GetLong and is cast, so -1
    /// becomes ulong.MaxValue.
    /// </summary>
    private static ulong GetULong(object data)
    {
        object p = GetFirstObject(data);
        ulong ret;

        if (p.GetType() == typeof(string) && ulong.TryParse((string)p, out ret))
        {
            return ret;
        }

        return (ulong)GetLong(data);
    }

    /// <summary>
    /// Ints and longs widen to double and booleans become 1 or 0; because ConvertFromString tries
    /// long before double, "42" arrives here as a long and "4.2" as a double.
    /// </summary>
    private static double GetDouble(object data)
    {
        JsonType jsonType;
        data = ConvertParamObject(GetFirstObject(data), out jsonType);
        if (jsonType == JsonType.String)
        {
            data = ConvertFromString((string)data, out jsonType);
        }

        switch (jsonType)
        {
            case JsonType.Int:
                return (int)data;
            case JsonType.Long:
                return (long)data;
            case JsonType.Double:
                return (double)data;
            case JsonType.Boolean:
                return ((bool)data) ? 1 : 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Takes the first element of a collection; an empty collection gives string.Empty rather than
    /// null.
    /// </summary>
    private static string GetString(object data)
    {
        data = GetFirstObject(data);
        if (data == null)
        {
            return string.Empty;
        }
        return data.ToString();
    }

    /// <summary>
    /// The first element is normalized and its text handed to Enum.Parse, which accepts a member
    /// name or a number such as 2; text matching neither makes Enum.Parse throw.
    /// </summary>
    private static object GetEnum(object data, Type type)
    {
        data = ConvertParamObject(GetFirstObject(data));
        if (data != null)
        {
            return Enum.Parse(type, data.ToString());
        }
        return null;
    }

    /// <summary>
    /// Tries long, then double, then bool, so "7" is a Long, "7.5" a Double and "true" a Boolean;
    /// anything else reports None with a null value.
    /// </summary>
    private static object ConvertFromString(string str, out JsonType type)
    {
        long l;
        if (long.TryParse(str, out l)) { type = JsonType.Long; return l; }
        double d;
        if (double.TryParse(str, out d)) { type = JsonType.Double; return d; }
        bool b;
        if (bool.TryParse(str, out b)) { type = JsonType.Boolean; return b; }
        type = JsonType.None;
        return null;
    }

    /// <summary>
    /// Collections stand for their first element: a list gives index 0, a table gives the first
    /// value its enumerator returns, and an empty one gives null; other values are returned
    /// unchanged. The argument must be non-null, as its type is read first.
    /// </summary>
    private static object GetFirstObject(object obj)
    {
        if (Type.GetTypeCode(obj.GetType()) == TypeCode.Object)
        {
            List<object> list = obj as List<object>;
            if (list != null)
            {
                if (0 < list.Count)
                {
                    return list[0];
                }
                return null;
            }
            Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
            if (dictionary != null)
            {
                var e = dictionary.GetEnumerator();
                if (e.MoveNext())
                {
                    return e.Current.Value;
                }
                return null;
            }
        }
        return obj;
    }

    /// <summary>
    /// Succeeds only when keys "0" to Count-1 are all present; since the count matches there can be
    /// no extra keys, and {"0": a, "2": b} returns null because "1" is missing.
    /// </summary>
    private static List<object> TryConvertArray(Dictionary<string, object> obj)
    {
        List<object> ret = new List<object>(obj.Count);
        for (int i = 0; i < obj.Count; i++)
        {
            object o;
            if (!obj.TryGetValue(i.ToString(), out o))
            {
                return null;
            }

            ret.Add(o);
        }
        return ret;
    }

    /// <summary>
    /// Inverse of TryConvertArray: [a, b] becomes {"0": a, "1": b}.
    /// </summary>
    private static Dictionary<string, object> ConvertObject(List<object> array)
    {
        Dictionary<string, object> ret = new Dictionary<string, object>();
        for (int i = 0; i < array.Count; i++)
        {
            ret[i.ToString()] = array[i];
        }
        return ret;
    }

    /// <summary>
    /// Combines two normalized values and may modify either argument's list or dictionary in place,
    /// returning one of them or a new list; a null side yields the other side unchanged.
    /// </summary>
    private static object MergeObject(object obj0, object obj1)
    {
        if (obj0 == null)
        {
            return obj1;
        }
        else if (obj1 == null)
        {
            return obj0;
        }

        // String sides are reparsed so JSON text merges structurally; text not starting with { or
        // [ stays a scalar.
        if (obj0.GetType() == typeof(string))
        {
            obj0 = JsonToObject((string)obj0);
        }
        if (obj1.GetType() == typeof(string))
        {
            obj1 = JsonToObject((string)obj1);
        }

        Dictionary<string, object> table0 = obj0 as Dictionary<string, object>;
        List<object> array0 = null;
        if (table0 == null)
        {
            array0 = obj0 as List<object>;
        }

        Dictionary<string, object> table1 = obj1 as Dictionary<string, object>;
        List<object> array1 = null;
        if (table1 == null)
        {
            array1 = obj1 as List<object>;
        }

        if (table0 == null && array0 == null && table1 == null && array1 == null)
        {
            // スタンドアローン同士の統合
            List<object> array = new List<object>();
            // Two scalars 1 and 2 merge into the new array [1, 2].
            array.Add(obj0);
            array.Add(obj1);
            return array;
        }

        if (array0 != null)
        {
            if (array1 != null)
            {
                // 配列同士の場合。obj0にobj1の値を突っ込んで返します
                for (int i = 0; i < array1.Count; i++)
                {
                    // Concatenation appends to obj0's own list, so the caller's stored array grows
                    // in place.
                    array0.Add(array1[i]);
                }
                return array0;
            }
            else if (table1 == null)
            {
                // スタンドアローンとの統合
                array0.Add(obj1);
                return array0;
            }
            else
            {
                // Array plus table: the array becomes index keys and the table merge below lets
                // the table's keys win, so [a, b] merged with {"1": c} gives {"0": a, "1": c}.
                table0 = ConvertObject(array0);
            }
        }

        if (array1 != null)
        {
            // Scalar plus array prepends the scalar to a new list, so 1 merged with [2, 3] gives
            // [1, 2, 3]; a table plus an array instead turns the array into index keys.
            if (table0 == null)
            {
                array0 = new List<object>();
                array0.Add(obj0);
                for (int i = 0; i < array1.Count; i++)
                {
                    array0.Add(array1[i]);
                }
                return array0;
            }
            else
            {
                table1 = ConvertObject(array1);
            }
        }

        if (table0 == null)
        {
            // Scalar plus table stores the scalar under "0" only when the table has no "0" of its
            // own, so the table's value takes precedence.
            if (!table1.ContainsKey("0"))
            {
                table1["0"] = obj0;
            }
            return table1;
        }

        if (table1 == null)
        {
            // Table plus scalar always writes the scalar under "0", replacing any existing entry
            // there.
            table0["0"] = obj1;
            return table0;
        }

        // テーブル同士の統合
        foreach (KeyValuePair<string, object> kvp in table1)
        {
            // For two tables, keys from obj1 overwrite those in obj0: {"a": 1, "b": 2} merged with
            // {"b": 3} gives {"a": 1, "b": 3}.
            table0[kvp.Key] = kvp.Value;
        }

        return table0;
    }

    /// <summary>
    /// JsonData strings are parsed from their content, other kinds from their serialized text.
    /// </summary>
    private static object JsonToObject(JsonData jsonData)
    {
        if (jsonData.IsString)
        {
            return JsonToObject((string)jsonData);
        }
        else
        {
            return JsonToObject(jsonData.ToJson());
        }
    }

    /// <summary>
    /// Only text whose first character is { or [ is parsed, with no whitespace skipped; any other
    /// text, and text that fails to parse, is returned as the original string.
    /// </summary>
    private static object JsonToObject(string jsonText)
    {
        if (0 < jsonText.Length)
        {
            if (jsonText[0] == '{' || jsonText[0] == '[')
            {
                JsonReader reader = new JsonReader(jsonText);
                if (JsonRead(reader))
                {
                    object obj;
                    if (JsonToObject(reader, out obj))
                    {
                        return obj;
                    }
                }
            }
        }
        return jsonText;
    }

    /// <summary>
    /// Converts the value at the reader's current token, consuming tokens up to its end; returns
    /// false on a truncated or malformed stream or an unexpected token.
    /// </summary>
    private static bool JsonToObject(JsonReader reader, out object obj)
    {
        obj = null;
        switch (reader.Token)
        {
            case JsonToken.None:
                return false;

            case JsonToken.ObjectStart:
                {
                    Dictionary<string, object> table = new Dictionary<string, object>();
                    string name = string.Empty;
                    while (JsonRead(reader))
                    {
                        switch (reader.Token)
                        {
                            case JsonToken.ObjectEnd:
                                obj = table;
                                return true;
                            case JsonToken.PropertyName:
                                // Each value is stored under the most recent property name, so a
                                // repeated name keeps its last value.
                                name = (string)reader.Value;
                                break;
                            default:
                                object val;
                                // A member whose value fails to convert is left out instead of
                                // ending the object.
                                if (JsonToObject(reader, out val))
                                {
                                    table[name] = val;
                                }
                                break;
                        }
                    }
                }
                return false;

            case JsonToken.ArrayStart:
                {
                    List<object> list = new List<object>();
                    while (JsonRead(reader))
                    {
                        object val;
                        switch (reader.Token)
                        {
                            case JsonToken.ArrayEnd:
                                obj = list;
                                return true;
                            default:
                                if (JsonToObject(reader, out val))
                                {
                                    list.Add(val);
                                }
                                break;
                        }
                    }
                }
                break;

            case JsonToken.Int:
                obj = (int)reader.Value;
                return true;

            case JsonToken.Long:
                obj = (long)reader.Value;
                return true;

            case JsonToken.Double:
                obj = (double)reader.Value;
                return true;

            case JsonToken.String:
                // String values are run through text parsing again, which undoes the
                // string-embedded nesting that CreateJsonText writes in recursion mode.
                obj = JsonToObject((string)reader.Value);
                return true;

            case JsonToken.Boolean:
                obj = (bool)reader.Value;
                return true;

            case JsonToken.Null:
                // A JSON null counts as success, so it is kept as a null entry in tables and
                // lists.
                obj = null;
                return true;
        }
        return false;
    }

    private static object ConvertParamObject(object obj)
    {
        JsonType type;
        return ConvertParamObject(obj, out type);
    }

    /// <summary>
    /// Normalizes any value into the stored form and reports its JSON kind through retType; the
    /// readers use that kind to decide how to cast.
    /// </summary>
    private static object ConvertParamObject(object obj, out JsonType retType)
    {
        if (obj == null) { retType = JsonType.None; return null; }

        Type type = obj.GetType();
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Empty: break;
            case TypeCode.Object:
                return ConvertParamObjectObject(obj, out retType);

            case TypeCode.DBNull: break;

            case TypeCode.Boolean:
                retType = JsonType.Boolean;
                return Convert.ToBoolean(obj);

            // char and the small integer types all become int, so a char is stored as its code
            // number.
            case TypeCode.Char:
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
                retType = JsonType.Int;
                return Convert.ToInt32(obj);

            case TypeCode.UInt32:
            case TypeCode.Int64:
                retType = JsonType.Long;
                return Convert.ToInt64(obj);

            // ulong is kept as text so values above long.MaxValue are not lost; GetULong parses it
            // back.
            case TypeCode.UInt64:
                retType = JsonType.String;
                return obj.ToString();

            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                retType = JsonType.Double;
                return Convert.ToDouble(obj);

            // DateTime is stored as text in this fixed format, which TypeConvert reads back with
            // DateTime.TryParse; anything finer than seconds is dropped.
            case TypeCode.DateTime:
                retType = JsonType.String;
                return ((DateTime)obj).ToString("yyyy-MM-dd HH:mm:ss");

            case TypeCode.String:
                // 文字列が続いてくる場合はJSON文字列の可能性を探る
                object strObject = JsonToObject((string)obj);
                if (Type.GetTypeCode(strObject.GetType()) == TypeCode.String)
                {
                    retType = JsonType.String;
                    return strObject;
                }
                return ConvertParamObject(strObject, out retType);
        }

        retType = JsonType.None;
        return null;
    }

    /// <summary>
    /// Handles values whose TypeCode is Object, trying in order ReplaceType wrappers, JsonTable,
    /// JsonData, LuaTable, arrays, IList, IDictionary and finally the type's fields.
    /// </summary>
    private static object ConvertParamObjectObject(object obj, out JsonType retType)
    {
        if (obj == null)
        {
            retType = JsonType.None;
            return null;
        }

        Type type = obj.GetType();

        // IJsonReplaceTypeBase
        if (typeof(IJsonReplaceTypeBase).IsAssignableFrom(type))
        {
            // The ReplaceType property value is converted in place of the wrapper object.
            PropertyInfo info = type.GetProperty("ReplaceType");
            object objRet = info.GetValue(obj, null);
            return ConvertParamObject(objRet, out retType);
        }

        Dictionary<string, object> retTable;
        List<object> retArray;
        JsonTable jsonTable = obj as JsonTable;

        #region JsonTable & JsonData
        // JsonData or JsonTable?
        if (obj != null && type == typeof(JsonTable))
        {
            // An exact JsonTable hands over its own m_object without copying; content that is not
            // a table, including a scalar, is reported as Array.
            JsonTable table = (JsonTable)obj;
            if (table.IsObject)
            {
                retType = JsonType.Object;
            }
            else
            {
                retType = JsonType.Array;
            }
            return table.m_object;
        }
        else if (type == typeof(JsonData))
        {
            // JsonData goes through its JSON text so it ends in the same dictionary and list form
            // as parsed input.
            return ConvertParamObject(JsonToObject(((JsonData)obj).ToJson()), out retType);
        }

        // LuaTable系
        else if (type == typeof(LuaInterface.LuaTable))
        {
            LuaInterface.LuaTable table = obj as LuaInterface.LuaTable;
            bool isArray = true;
            int count = table.Keys.Count;
            // A LuaTable counts as an array when the numeric keys 1 to Keys.Count all hold values:
            // {1: a, 2: b} becomes the zero-based list [a, b], while {1: a, 3: b} fails at key 2
            // and becomes a table with string keys.
            for (int i = 1; i < count + 1; ++i)
            {
                if (table[(double)i] == null)
                {
                    isArray = false;
                    break;
                }
            }

            if (isArray)
            {
                retArray = new List<object>(count);
                for (int i = 0; i < count; ++i)
                {
                    retArray.Add(ConvertParamObject(table[(double)(i + 1)]));
                }
                retType = JsonType.Array;
                // jsonTable is non-null only for a subclass of JsonTable, since an exact JsonTable
                // returned earlier; its inherited content is then merged with what this branch
                // built.
                if (jsonTable != null)
                {
                    return MergeObject(jsonTable.m_object, retArray);
                }
                return retArray;
            }
            else
            {
                retTable = new Dictionary<string, object>();
                IEnumerator enumerator = table.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    DictionaryEntry e = (DictionaryEntry)enumerator.Current;
                    retTable[e.Key.ToString()] = ConvertParamObject(e.Value);
                }
                retType = JsonType.Object;
                if (jsonTable != null)
                {
                    return MergeObject(jsonTable.m_object, retTable);
                }
                return retTable;
            }
        }
        #endregion

        #region Array型 ･ Dictionary型 ･ Other
        // 配列
        if (type.IsArray)
        {
            // Arrays, lists and dictionaries are copied into new containers with every element
            // normalized recursively; dictionary keys become text through ToString.
            Array objArray = obj as System.Array;
            retArray = new List<object>(objArray.Length);
            for (int i = 0; i < objArray.Length; i++)
            {
                retArray.Add(ConvertParamObject(objArray.GetValue(i)));
            }
            retType = JsonType.Array;
            if (jsonTable != null)
            {
                return MergeObject(jsonTable.m_object, retArray);
            }
            return retArray;
        }

        // リスト
        IList retIList = obj as System.Collections.IList;
        if (retIList != null)
        {
            retArray = new List<object>(retIList.Count);
            foreach (object i in retIList)
            {
                retArray.Add(ConvertParamObject(i));
            }
            retType = JsonType.Array;
            if (jsonTable != null)
            {
                return MergeObject(jsonTable.m_object, retArray);
            }
            return retArray;
        }

        // Dictionary
        IDictionary retIDictionary = obj as System.Collections.IDictionary;
        if (retIDictionary != null)
        {
            retTable = new Dictionary<string, object>();
            IDictionaryEnumerator enumrator = retIDictionary.GetEnumerator();
            while (enumrator.MoveNext())
            {
                retTable[enumrator.Key.ToString()] = ConvertParamObject(enumrator.Value);
            }
            retType = JsonType.Object;
            if (jsonTable != null)
            {
                return MergeObject(jsonTable.m_object, retTable);
            }
            return retTable;
        }
        #endregion

        // その他
        retTable = new Dictionary<string, object>();
        // Any other object becomes a table of its instance fields by name, public or not. For a
        // JsonTable subclass this picks up the subclass's fields but not the base class's private
        // m_object, which is merged in through jsonTable below.
        FieldInfo[] fieldInfos = type.GetFields(
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (FieldInfo info in fieldInfos)
        {
            retTable[info.Name] = ConvertParamObject(info.GetValue(obj));
        }
        retType = JsonType.Object;
        if (jsonTable != null)
        {
            return MergeObject(jsonTable.m_object, retTable);
        }
        return retTable;
    }

    /// <summary>
    /// Reads one token; a JsonException ends parsing with false instead of propagating, and its
    /// message is logged only in debug builds, so malformed text falls back to being kept as a
    /// string.
    /// </summary>
    private static bool JsonRead(JsonReader reader)
    {
        try
        {
            return reader.Read();
        }
        catch (JsonException e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log(e.Message);
            }
        }
        return false;
    }


    #endregion
}
