/*
 * Builds composite key strings of the form category&args$key, where args is a run of @name:"value"
 * pairs taken from a dictionary. The check methods rebuild the expected string from their inputs
 * and compare it with a given key text. checkKeyCategory compares only the category part,
 * checkKeyCategoryArgs compares category plus args, and checkKey compares the whole string.
 */
using UnityEngine;
using System.Collections.Generic;

// 文字列キーのやり取りに使う.ID管理.
public class KeyString
{
    // キー文字列を作る
    public static string getKeyString (string category, Dictionary<string, object> args, string key)
    {
        // Serialises the dictionary first, so both overloads produce the same layout.
        return getKeyString(category, getArgsStr(args), key);
    }
    public static string getKeyString (string category, string argsStr, string key)
    {
        // A null args string becomes empty, so a key without args reads category&$key.
        if (argsStr == null) {
            argsStr = string.Empty;
        }
        return category + "&" + argsStr + "$" + key;
    }

    public static string getArgsStr (Dictionary<string, object> args)
    {
        string argsStr = string.Empty;
        if (args != null) {
            foreach (KeyValuePair<string, object> arg in args)
            {
                // Each pair appends @key:"value", e.g. {a:1, b:"x"} gives @a:"1"@b:"x". Order
                // follows the dictionary's enumeration, and a null value throws
                // NullReferenceException at ToString.
                argsStr = argsStr + "@" + arg.Key + ":\"" + arg.Value.ToString() + "\"";
            }
        }
        return argsStr;
    }

    // キーテキストの前半(カテゴリ部分)がこのカテゴリであってるか
    public static bool checkKeyCategory (string keyText, string category)
    {
        int keyStartIndex = keyText.IndexOf('&');
        string check = getKeyString(category, string.Empty, string.Empty);
        // Compares the rebuilt "category&" with the first keyStartIndex+1 characters of keyText,
        // e.g. "item&" against the first 5 characters of "item&@id:\"3\"$name".
        return (string.Compare(check, 0, keyText, 0, keyStartIndex+1) == 0);
    }

    // キーテキストの中盤(引数の部分)がこの引数か調べる
    public static bool checkKeyCategoryArgs (string keyText, string category, Dictionary<string, object> args)
    {
        int keyEndIndex = keyText.LastIndexOf('$');
        string check = getKeyString(category, args, string.Empty);
        // The rebuilt string ends in '$', but the compared length stops just before the last '$'
        // in keyText, so only category&args is matched.
        return (string.Compare(check, 0, keyText, 0, keyEndIndex)==0);
    }

    // カテゴリと引数もチェック済みとしてキー部分の一致判定をする
    public static bool checkKey (string keyText, string category, Dictionary<string, object> args, string key)
    {
        string checkStr = getKeyString(category, args, key);
        return checkStr == keyText;
    }
}
