/*
 * Stores lists and dictionaries in PlayerPrefs as Base64 text of their BinaryFormatter form, and
 * reads them back. The save methods serialize a value and write it under a key. The load methods
 * return a new empty collection when the key is absent; otherwise they decode and deserialize.
 * During deserialization, RestrictedBinder resolves each type named in the stream and throws
 * SerializationException for any type it does not allow.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;

public static class PlayerPrefsUtility
{
    /// <summary>
    /// リストのシリアライズの保存
    /// </summary>
    public static void SaveList<T>(string key, List<T> value)
    {
        string str = Serialize(value);
        PlayerPrefs.SetString(key, str);
    }

    /// <summary>
    /// 辞書型のシリアライズの保存
    /// </summary>
    public static void SaveDict<Key, Value>(string key, Dictionary<Key, Value> value)
    {
        string str = Serialize(value);
        PlayerPrefs.SetString(key, str);
    }

    /// <summary>
    /// リストのシリアライズの読み込み
    /// </summary>
    public static List<T> LoadList<T>(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string str = PlayerPrefs.GetString(key);
            // The result is cast to List<T>. Data saved under this key with another type throws
            // InvalidCastException here, or SerializationException from the binder.
            return Deserialize<List<T>>(str);
        }
        return new List<T>();
    }

    /// <summary>
    /// 辞書型のシリアライズの読み込み
    /// </summary>
    public static Dictionary<Key, Value> LoadDict<Key, Value>(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string str = PlayerPrefs.GetString(key);
            return Deserialize<Dictionary<Key, Value>>(str);
        }
        return new Dictionary<Key, Value>();
    }

    // シリアライズ化
    static string Serialize<T>(T obj)
    {
        // バイナリフォーマッタ
        BinaryFormatter bf = new BinaryFormatter();

        // メモリストリーム
        MemoryStream ms = new MemoryStream();

        // 指定したオブジェクトをシリアル化し、メモリストリームに出力
        bf.Serialize(ms, obj);

        // string型に変換
        return System.Convert.ToBase64String(ms.GetBuffer());
    }

    // デシリアライズ化
    static T Deserialize<T>(string str)
    {
        // バイナリフォーマッタ
        BinaryFormatter bf = new BinaryFormatter();

        // 読み込める型を制限する
        bf.Binder = new RestrictedBinder();

        // メモリストリーム
        MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(str));

        // デシリアライズして、指定された型にキャストして返す
        return (T)bf.Deserialize(ms);
    }

    // 許可された型のみ解決するバインダー
    sealed class RestrictedBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null when the name cannot be resolved, and IsAllowed rejects
            // null, so unknown types throw too.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (!IsAllowed(type))
            {
                throw new SerializationException("Type not allowed: " + typeName);
            }
            return type;
        }

        static bool IsAllowed(Type type)
        {
            if (type == null) return false;
            if (type.IsArray) return IsAllowed(type.GetElementType());
            if (typeof(Delegate).IsAssignableFrom(type)) return false;

            // For a generic type, every argument is checked first and then the open definition.
            // Dictionary<int, string> passes because int is primitive, string is listed, and
            // Dictionary<,> is in System.Collections.Generic of the assembly that defines object.
            if (type.IsGenericType)
            {
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg)) return false;
                }
                type = type.GetGenericTypeDefinition();
            }

            // Any type from the assembly that holds this class passes directly.
            if (type.Assembly == typeof(PlayerPrefsUtility).Assembly) return true;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)) return true;

            return type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic";
        }
    }
}
