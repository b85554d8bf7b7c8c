/*
 * Declares a typed settings store whose values are read and written in get/set pairs keyed by a
 * Key and a Caption. Each getter takes a fallback value of its own type. Separate pairs cover
 * strings, dates, flags, integers, arrays, a DataTable, passwords, colours and plain objects.
 * KeyPrefix is settable, ReadOnly only readable, and TestWrite returns a bool for a given key,
 * caption and string value.
 */
using System;
using System.Drawing;
using System.Data;

namespace MilaVia.Classes
{
  public interface IMMSettingsHolder
  {
    string GetStringValue(string Key, string Caption, string DefaultValue);
    void SetStringValue(string Key, string Caption, string Value);

    DateTime GetDateTimeValue(string Key, string Caption, DateTime DefaultValue);
    void SetDateTimeValue(string Key, string Caption, DateTime Value);

    DateTime[] GetDateTimeTableValue(string Key, string Caption, DateTime[] DefaultValue);
    void SetDateTimeTableValue(string key, string caption, DateTime[] values);

    bool GetBoolValue(string Key, string Caption, bool DefaultValue);
    void SetBoolValue(string Key, string Caption, bool Value);
    /// <summary>
    /// Overload for nullable flags; how a null value is stored is left to the implementer.
    /// </summary>
    void SetBoolValue(string Key, string Caption, bool? Value);

    int GetIntValue(string Key, string Caption, int DefaultValue);
    void SetIntValue(string Key, string Caption, int Value);

    long GetLongValue(string Key, string Caption, long DefaultValue);
    void SetLongValue(string Key, string Caption, long Value);

    string[] GetStringTableValue(string Key, string Caption, string[] DefaultValue);
    void SetStringTableValue(string key, string caption, string[] values);

    int[] GetIntTableValue(string Key, string Caption, int[] DefaultValue);
    void SetIntTableValue(string key, string caption, int[] values);

    DataTable GetDataTableValue(string key, string caption, DataTable DefaultValue);
    void SetDataTableValue(string key, string caption, DataTable value);

    string GetPasswordValue(string Key, string Caption, string DefaultValue);
    void SetPasswordValue(string Key, string Caption, string Value);

    Color GetColor(string Key, string Caption, Color DefaultValue);
    void SetColor(string Key, string Caption, Color Value);

    object GetObjectValue(string Key, string Caption, object DefaultValue);
    void SetObjectValue(string Key, string Caption, object Value);

    /// <summary>
    /// Unlike every getter and setter, deletion takes only the key, with no caption.
    /// </summary>
    void DeleteKey(string key);

    string KeyPrefix { get; set; }

    bool TestWrite(string Key, string Caption, string Value);
    /// <summary>
    /// Exposes only a getter, so a holder's read-only state cannot be switched through this
    /// interface.
    /// </summary>
    bool ReadOnly { get; }
  }
}
