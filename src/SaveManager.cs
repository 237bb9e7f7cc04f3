/*
 * Stores values in PlayerPrefs: lists, arrays and other objects are serialized with
 * BinaryFormatter and saved as Base64 strings, int and float use PlayerPrefs' own setters, and
 * long, double, decimal and bool are saved as text and parsed back with Convert. Every Write and
 * Flush returns at once while hasExceptionError is true; reads are not gated. A value must be read
 * with the overload matching the one that wrote it, since the stored forms differ.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;

public class SaveManager : UniqueObject<SaveManager>
{
    /// <summary>
    /// When true, writes and Flush do nothing, so the values already in PlayerPrefs stay as they
    /// were.
    /// </summary>
    bool hasExceptionError;

    protected override void OnAwake()
    {
        Application.logMessageReceived += HandleException;
    }

    public bool HasKey(string name)
    {
        return PlayerPrefs.HasKey(name);
    }

    public void Write<T>(string key, List<T> obj)
    {
        if (hasExceptionError)
        {
            return;
        }

        string str = Serialize(obj);
        PlayerPrefs.SetString(key, str);
    }
    /// <summary>
    /// A missing key yields a new empty list rather than leaving obj untouched.
    /// </summary>
    public void Read<T>(string key, ref List<T> obj)
    {
        if (PlayerPrefs.HasKey(key))
        {
            var str = PlayerPrefs.GetString(key);
            obj = Deserialize<List<T>>(str);
        }
        else
        {
            obj = new List<T>();
        }
    }
    public void Write<T>(string key, T obj)
    {
        if (hasExceptionError)
        {
            return;
        }

        string str = Serialize(obj);
        PlayerPrefs.SetString(key, str);
    }
    /// <summary>
    /// Unlike the list overload this does not check the key first, so callers such as
    /// PlaceManager.Load test HasKey beforehand.
    /// </summary>
    public void Read<T>(string key, ref T obj)
    {
        var str = PlayerPrefs.GetString(key);
        obj = Deserialize<T>(str);
    }


    /// <summary>
    /// C# overload resolution chooses this over Write&lt;T&gt;(string, T) for arrays such as bool[]
    /// and int[].
    /// </summary>
    public void Write<T>(string key, T[] obj)
    {
        if (hasExceptionError)
        {
            return;
        }

        string str = Serialize(obj);
        PlayerPrefs.SetString(key, str);
    }
    public void Read<T>(string key, ref T[] obj)
    {
        var str = PlayerPrefs.GetString(key);
        obj = Deserialize<T[]>(str);
    }

    public void Write(string name, int value)
    {
        if (hasExceptionError)
        {
            return;
        }

        PlayerPrefs.SetInt(name, value);
    }

    public void Write(string name, string value)
    {
        if (hasExceptionError)
        {
            return;
        }

        PlayerPrefs.SetString(name, value);
    }

    public void Write(string name, float value)
    {
        if (hasExceptionError)
        {
            return;
        }

        PlayerPrefs.SetFloat(name, value);
    }

    /// <summary>
    /// PlayerPrefs has no long, double, decimal or bool setter, so these go in as strings.
    /// </summary>
    public void Write(string name, long value)
    {
        if (hasExceptionError)
        {
            return;
        }

        PlayerPrefs.SetString(name, value.ToString());
    }

    public void Write(string name, double value)
    {
        if (hasExceptionError)
        {
            return;
        }

        PlayerPrefs.SetString(name, value.ToString());
    }

    public void Write(string name, decimal value)
    {
        if (hasExceptionError)
        {
            return;
        }

        PlayerPrefs.SetString(name, value.ToString());
    }

    public void Write(string name, bool value)
    {
        if (hasExceptionError)
        {
            return;
        }

        PlayerPrefs.SetString(name, value.ToString());
    }

    public void Read(string name, ref int value)
    {
        value = PlayerPrefs.GetInt(name);
    }

    public void Read(string name, ref string value)
    {
        value = PlayerPrefs.GetString(name);
    }

    public void Read(string name, ref float value)
    {
        value = PlayerPrefs.GetFloat(name);
    }

    public void Read(string name, ref long value)
    {
        value = Convert.ToInt64(PlayerPrefs.GetString(name));
    }

    public void Read(string name, ref double value)
    {
        value = Convert.ToDouble(PlayerPrefs.GetString(name));
    }

    public void Read(string name, ref decimal value)
    {
        value = Convert.ToDecimal(PlayerPrefs.GetString(name));
    }

    /// <summary>
    /// A missing key logs a message and leaves value unchanged, unlike the other scalar reads.
    /// </summary>
    public void Read(string name, ref bool value)
    {
        if (!PlayerPrefs.HasKey(name))
        {
            Debug.Log("存在しないセーブデータです : " + name);
            return;
        }

        value = Convert.ToBoolean(PlayerPrefs.GetString(name));
    }

    /// <summary>
    /// PlayerPrefs.Save writes pending changes to disk; it is skipped under the same flag as the
    /// writes.
    /// </summary>
    public void Flush()
    {
        if (hasExceptionError)
        {
            return;
        }

        PlayerPrefs.Save();
    }


    /// <summary>
    /// GetBuffer returns the stream's whole internal buffer, which can run past the written length;
    /// those extra bytes are encoded too, and deserialization reads only as far as the object
    /// needs.
    /// </summary>
    string Serialize<T>(T obj)
    {
        var f = new BinaryFormatter();
        var ms = new MemoryStream();

        f.Serialize(ms, obj);

        return System.Convert.ToBase64String(ms.GetBuffer());
    }

    T Deserialize<T>(string str)
    {
        var f = new BinaryFormatter();
        var ms = new MemoryStream(Convert.FromBase64String(str));

        return (T)f.Deserialize(ms);
    }

    void HandleException(string logString, string stackTrace, LogType type)
    {
    }
}
