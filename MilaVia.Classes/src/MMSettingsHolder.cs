/*
 * Stores user settings in an XML file through an ADO.NET DataSet. Each key, optionally prefixed,
 * is a DataTable with caption and value columns, and each caption is a row. Typed getters and
 * setters convert values to and from text, and every setter goes through SetSettingsObject, which
 * rewrites the whole file after each change. Getters return the caller's default for missing or
 * unreadable values and record the problem in LastException. GetObjectValue and SetObjectValue
 * dispatch on runtime type, which lets SaveProperites and LoadProperites persist an object's
 * public properties.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace MilaVia.Classes
{
  public class MMSettingsHolder : IMMSettingsHolder
  {
    #region Constants

    private const string _captionHeader = "caption";

    private const string _valueHeader = "value";

    private const string _wrongFile = "Wrong settings file!";

    private const string _cannotWriteToFile = "Cannot write to settings file!";

    private const string _cannotCreateFile = "Cannot create settings file!";

    #endregion

    #region Private members

    private DataSet _data;

    private string _settingsPath = "";

    private string _KeyPrefix = "";

    /// <summary>
    /// Most calls clear this at their start, and it is then set by whatever failed, so it reports
    /// only the latest operation.
    /// </summary>
    private Exception _lastException;

    /// <summary>
    /// Time of the last write-failure message box, used to show at most one box every 20 seconds.
    /// </summary>
    private DateTime _LastTimeMessage = DateTime.MinValue;

    private string _stringTableSeparator = "\n";

    #endregion

    #region Constructors

    public MMSettingsHolder(string path)
    {
      _lastException = null;
      _settingsPath = path;

      _data = new DataSet("MMSettingsHolder");
      try
      {
        // A missing file and its folder are created and filled with an empty DataSet, so the
        // ReadXml below always has a document to load.
        if (!File.Exists(_settingsPath))
        {
          string dir = Directory.GetParent(_settingsPath).FullName + "\\";
          if (!Directory.Exists(dir))
            Directory.CreateDirectory(dir);
          File.Create(_settingsPath).Close();
          _data.WriteXml(_settingsPath);
        }
      }
      catch (Exception e)
      {
        _lastException = e;
        // Creation failures and parse failures are both rethrown as plain exceptions carrying the
        // path and the inner message.
        throw new Exception(_cannotCreateFile + "(" + _settingsPath + "), " + e.Message);
      }

      try
      {
        _data.ReadXml(_settingsPath);
      }
      catch (Exception xmlException)
      {
        _lastException = xmlException;
        throw new Exception(_wrongFile + "(" + _settingsPath + "), " + xmlException.Message);
      }
    }
    #endregion

    #region Private methods

    private DataTable GetSettingsDataTable(string Key, bool CreateIfNotExists)
    {
      // KeyPrefix is applied here, so every read and write of a settings table goes through the
      // prefixed name.
      Key = GetKey(Key);
      DataTable t = _data.Tables[Key];
      if (t == null)
      {
        if (CreateIfNotExists)
        {
          // New tables get two string columns with caption first, which matches the order of the
          // values array used for new rows in SetSettingsObject.
          t = _data.Tables.Add(Key);
          t.Columns.Add(_captionHeader);
          t.Columns.Add(_valueHeader);
        }
      }
      return t;
    }

    private object GetSettingsObject(string Key, string Caption)
    {
      DataTable t = GetSettingsDataTable(Key, false);
      if (t != null)
      {
        // The caption match is exact and case-sensitive, and the first matching row wins.
        foreach (DataRow r in t.Rows)
          if (r[_captionHeader].ToString().Equals(Caption))
            return r[_valueHeader];
      }
      return null;
    }

    private void SetSettingsObject(string Key, string Caption, object Value)
    {
      _lastException = null;
      try
      {
        DataTable t = GetSettingsDataTable(Key, true);
        foreach (DataRow r in t.Rows)
          if (r[_captionHeader].ToString().Equals(Caption))
          {
            // A null value deletes the row, which is how SetPasswordValue and SetDataTableValue
            // remove entries.
            if (Value != null)
              r[_valueHeader] = Value;
            else
              t.Rows.Remove(r);
            // Returning here still runs the finally block, so updates and deletions are also
            // written to the file.
            return;
          }
        if (Value != null)
        {
          object[] values = { Caption, Value };
          t.Rows.Add(values);
        }
      }
      catch (Exception e)
      {
        _lastException = e;
        throw new Exception("Problem with settings, " + e.Message);
      }
      finally
      {
        // Runs after every call, even when the update threw, and rewrites the whole DataSet to the
        // file.
        try { _data.WriteXml(_settingsPath); }
        catch (Exception f)
        {
          _lastException = f;
          // Write failures are not thrown. They go to LastException, and a message box appears
          // only if the previous one was shown more than 20 seconds ago.
          TimeSpan diff = DateTime.Now - _LastTimeMessage;
          if (diff.TotalSeconds > 20)
          {
            MessageBox.Show(f.Message, _cannotWriteToFile);
            _LastTimeMessage = DateTime.Now;
          }
        }
      }
    }
    #endregion

    # region Public methods

    public bool TestWrite(string Key, string Caption, string Value)
    {
      // Setting the message time to now keeps SetSettingsObject from showing a box for this write,
      // and the old time is restored afterwards. The value is really written, and ReadOnly records
      // whether the write failed.
      DateTime historyTime = _LastTimeMessage;
      _LastTimeMessage = DateTime.Now;
      SetStringValue(Key, Caption, Value);
      _LastTimeMessage = historyTime;
      bReadOnly = _lastException != null;
      return _lastException == null;
    }

    public string GetPasswordValue(string Key, string Caption, string DefaultValue)
    {
      string v = GetStringValue(Key, Caption, DefaultValue);
      // Values that MMUtils.IsEmptyString accepts are returned without passing through
      // MMCryptology.
      if (MMUtils.IsEmptyString(v))
        return v;
      else
        return MMCryptology.Decrypt(v);
    }

    public void SetPasswordValue(string Key, string Caption, string Value)
    {
      string encrypted = null;
      // An empty value is stored as null, which removes the entry instead of encrypting it.
      if (!MMUtils.IsEmptyString(Value))
        encrypted = MMCryptology.Encrypt(Value);
      SetStringValue(Key, Caption, encrypted);
    }

    public string GetStringValue(string Key, string Caption, string defaultValue)
    {
      _lastException = null;
      try
      {
        // Any failure yields the default and is kept in LastException.
        object res = GetSettingsObject(Key, Caption);
        if (res != null)
          return res.ToString();
        else
          return defaultValue;
      }
      catch (Exception e)
      {
        _lastException = e;
        return defaultValue;
      }
    }

    public void SetStringValue(string Key, string Caption, string Value)
    {
      SetSettingsObject(Key, Caption, Value);
    }

    public DateTime GetDateTimeValue(string Key, string Caption, DateTime defaultValue)
    {
      _lastException = null;
      try
      {
        object res = GetSettingsObject(Key, Caption);
        // Parsed with Convert.ToDateTime under the current culture; text that does not parse gives
        // the default.
        if (res != null)
          return Convert.ToDateTime(res.ToString());
        return defaultValue;
      }
      catch (Exception e)
      {
        _lastException = e;
        return defaultValue;
      }
    }

    public void SetDateTimeValue(string Key, string Caption, DateTime Value)
    {
      SetSettingsObject(Key, Caption, Value);
    }

    public void SetDateTimeTableValue(string key, string caption, DateTime[] values)
    {
      System.Collections.Generic.List<string> sList = new System.Collections.Generic.List<string>();
      foreach (DateTime d in values)
        sList.Add(d.ToString());
      SetStringTableValue(key, caption, sList.ToArray());
    }

    public DateTime[] GetDateTimeTableValue(string Key, string Caption, DateTime[] DefaultValue)
    {
      string[] sTable = GetStringTableValue(Key, Caption, null);
      if (sTable == null)
        return DefaultValue;

      System.Collections.Generic.List<DateTime> dList = new System.Collections.Generic.List<DateTime>();
      foreach (string s in sTable)
        try { dList.Add(Convert.ToDateTime(s)); }
        catch { return DefaultValue; }
      return dList.ToArray();
    }

    public bool GetBoolValue(string Key, string Caption, bool defaultValue)
    {
      // The default travels as text, so a missing entry parses back to it. Anything
      // Convert.ToBoolean rejects also returns the default.
      try { return Convert.ToBoolean(GetStringValue(Key, Caption, defaultValue.ToString())); }
      catch { return defaultValue; }
    }

    public void SetBoolValue(string Key, string Caption, bool Value)
    {
      if (Value == true)
        SetStringValue(Key, Caption, "true");
      else
        SetStringValue(Key, Caption, "false");
    }

    public void SetBoolValue(string Key, string Caption, bool? Value)
    {
      // A null value leaves the stored entry untouched rather than deleting it.
      if (Value != null)
        SetBoolValue(Key, Caption, Value.Value);
    }

    public int GetIntValue(string Key, string Caption, int DefaultValue)
    {
      // Non-numeric or out-of-range text, such as 3000000000, falls back to the default.
      try { return Convert.ToInt32(GetStringValue(Key, Caption, DefaultValue.ToString())); }
      catch { return DefaultValue; }
    }

    public void SetIntValue(string Key, string Caption, int Value)
    {
      SetStringValue(Key, Caption, Value.ToString());
    }

    public long GetLongValue(string Key, string Caption, long DefaultValue)
    {
      try { return Convert.ToInt64(GetStringValue(Key, Caption, DefaultValue.ToString())); }
      catch { return DefaultValue; }
    }

    public void SetLongValue(string Key, string Caption, long Value)
    {
      SetStringValue(Key, Caption, Value.ToString());
    }

    public void SetStringTableValue(string key, string caption, string[] values)
    {
      // Every element is followed by a newline, including the last, so a and b are stored as a,
      // newline, b, newline. A null array stores empty text, which reads back as an empty array
      // rather than the default.
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      if (values != null)
      {
        for (int i = 0; i < values.Length; i++)
        {
          sb.Append(values[i]);
          sb.Append(_stringTableSeparator);
        }
      }
      SetStringValue(key, caption, sb.ToString());
    }

    public string[] GetStringTableValue(string key, string caption, string[] defaultValue)
    {
      try
      {
        // Today's date as text serves as a marker default that tells a missing entry apart from a
        // stored one.
        string n = DateTime.Today.ToString();
        string sTable = GetStringValue(key, caption, n);
        if (sTable.Equals(n))
          return defaultValue;
        System.Collections.ArrayList sList = new System.Collections.ArrayList();
        int index = sTable.IndexOf(_stringTableSeparator);
        // Splits on the one-character separator. Text after the last separator is dropped, and an
        // element that contains a newline comes back as two elements.
        while (index >= 0)
        {
          string s = sTable.Substring(0, index);
          sTable = sTable.Substring(index + 1);
          sList.Add(s);
          index = sTable.IndexOf(_stringTableSeparator);
        }
        string[] resTable = new string[sList.Count];
        for (int i = 0; i < resTable.Length; i++)
          resTable[i] = sList[i].ToString();
        return resTable;
      }
      catch { return defaultValue; }
    }

    public void SetIntTableValue(string key, string caption, int[] values)
    {
      System.Collections.Generic.List<string> sList = new System.Collections.Generic.List<string>();
      foreach (int i in values)
        sList.Add(i.ToString());
      SetStringTableValue(key, caption, sList.ToArray());
    }

    public int[] GetIntTableValue(string Key, string Caption, int[] DefaultValue)
    {
      string[] sTable = GetStringTableValue(Key, Caption, null);
      if (sTable == null)
        return DefaultValue;

      System.Collections.Generic.List<int> iList = new System.Collections.Generic.List<int>();
      foreach (string i in sTable)
        try { iList.Add(Convert.ToInt32(i)); }
        catch { return DefaultValue; }
      return iList.ToArray();
    }

    public Color GetColor(string Key, string Caption, Color DefaultValue)
    {
      // Colors are kept as ColorTranslator HTML text. The default is passed in that form, so a
      // missing entry returns it, as does text that is no colour.
      string htmlValue = GetStringValue(Key, Caption, System.Drawing.ColorTranslator.ToHtml(DefaultValue));
      try { return System.Drawing.ColorTranslator.FromHtml(htmlValue); }
      catch { return DefaultValue; }
    }

    public void SetColor(string Key, string Caption, Color Value)
    {
      SetStringValue(Key, Caption, System.Drawing.ColorTranslator.ToHtml(Value));
    }

    public void SetDataTableValue(string key, string caption, System.Data.DataTable value)
    {
      if (value != null)
      {
        // The table is stored as its XML text under one caption, and a null table removes the
        // entry.
        StringWriter sw = new StringWriter();
        value.WriteXml(sw);
        SetStringValue(key, caption, sw.ToString());
      }
      else
        SetStringValue(key, caption, null);
    }

    public System.Data.DataTable GetDataTableValue(string key, string caption, System.Data.DataTable DefaultValue)
    {
      // The default serves as the schema template: without it, stored data is ignored and null
      // comes back. Stored rows are read into the table that MMUtils.CopyDataTable returns, and a
      // read failure returns DefaultValue itself.
      if (DefaultValue != null)
      {
        System.Data.DataTable t = MMUtils.CopyDataTable(DefaultValue);
        string s = GetStringValue(key, caption, "");
        if (!MMUtils.IsEmptyString(s))
          try
          {
            StringReader sr = new StringReader(s);
            t.ReadXml(sr);
          }
          catch (Exception e)
          {
            _lastException = e;
            return DefaultValue;
          }
        return t;
      }
      else
        return DefaultValue;
    }

    public void DeleteKey(string key)
    {
      // KeyPrefix applies as in the getters and setters. The removal stays in memory until a
      // setter next writes the file.
      DataTable t = _data.Tables[GetKey(key)];
      if (t != null)
        _data.Tables.Remove(t);
    }

    #endregion

    #region Public properties

    public string KeyPrefix
    {
      get { return _KeyPrefix; }
      set { _KeyPrefix = value; }
    }

    private string GetKey(string key)
    {
      // A prefix is joined to the key with an underscore, so prefix App and key Main give the
      // table App_Main.
      if (_KeyPrefix != "")
        return _KeyPrefix + "_" + key;
      else
        return key;
    }

    public Exception LastException
    {
      get { return _lastException; }
      set { _lastException = value; }
    }

    private bool bReadOnly = false;
    public bool ReadOnly
    {
      // Only TestWrite updates this flag.
      get { return bReadOnly; }
    }
    #endregion

    #region IMMSettingsHolder Members

    public object GetObjectValue(string Key, string Caption, object DefaultValue)
    {
      // The default's runtime type picks the getter. A null default or an unsupported type gives
      // null.
      if (DefaultValue == null)
        return null;
      Type DVType = DefaultValue.GetType();
      if (DVType == typeof(string))
        return GetStringValue(Key, Caption, MMUtils.ToString(DefaultValue));
      if (DVType == typeof(bool))
        return GetBoolValue(Key, Caption, Convert.ToBoolean(DefaultValue));
      if (DVType == typeof(int))
        return GetIntValue(Key, Caption, Convert.ToInt32(DefaultValue));
      if (DVType == typeof(string[]))
        return GetStringTableValue(Key, Caption, (string[])DefaultValue);
      if (DVType == typeof(System.Collections.Generic.List<string>))
      {
        // A List<string> default is replaced by a new list, so a missing entry yields an empty
        // list, not the caller's list.
        System.Collections.Generic.List<string> def = new System.Collections.Generic.List<string>();
        string[] table = GetStringTableValue(Key, Caption, def.ToArray());
        def.Clear();
        def.AddRange(table);
        return def;
      }
      return null;
    }

    public void SetObjectValue(string Key, string Caption, object Value)
    {
      // Null values and unsupported types are ignored, so nothing is stored or removed for them.
      if (Value == null)
        return;
      Type VType = Value.GetType();
      if (VType == typeof(string))
      {
        SetStringValue(Key, Caption, MMUtils.ToString(Value));
        return;
      }
      if (VType == typeof(bool))
      {
        SetBoolValue(Key, Caption, Convert.ToBoolean(Value));
        return;
      }
      if (VType == typeof(int))
      {
        SetIntValue(Key, Caption, Convert.ToInt32(Value));
        return;
      }
      if (VType == typeof(string[]))
      {
        SetStringTableValue(Key, Caption, (string[])Value);
        return;
      }
      if (VType == typeof(System.Collections.Generic.List<string>))
      {
        System.Collections.Generic.List<string> def = Value as System.Collections.Generic.List<string>;
        SetStringTableValue(Key, Caption, def.ToArray());
      }
    }

    public static void SaveProperites(string Key, object sender, IMMSettingsHolder settings)
    {
      if (sender == null)
        return;
      Type t = sender.GetType();
      // Each public property is stored under its own name as the caption. Only values of the types
      // SetObjectValue handles are written.
      foreach (System.Reflection.PropertyInfo p in t.GetProperties())
        settings.SetObjectValue(Key, p.Name, p.GetValue(sender, null));
    }

    public static void LoadProperites(string Key, object sender, IMMSettingsHolder settings)
    {
      if (sender == null)
        return;
      Type t = sender.GetType();
      foreach (System.Reflection.PropertyInfo p in t.GetProperties())
      {
        // The current value serves as the default, so a missing entry keeps it. A null or
        // unsupported current value makes GetObjectValue return null, and such a property, like
        // a read-only one, is left as it is.
        object val = settings.GetObjectValue(Key, p.Name, p.GetValue(sender, null));
        if (p.CanWrite && val != null)
          p.SetValue(sender, val, null);
      }
    }

    #endregion
  }
}
