/*
 * Represents one named placeholder for string templates, written in a template as [%name%].
 * Formatting goes through an optional get handler and parsing through an optional trim handler.
 * Without a get handler the placeholder text is returned unchanged. Without a trim handler
 * TrimValue yields null, which the parse loop in MMStringFormaters treats as a failure.
 */
using System;

namespace MilaVia.Classes
{
  public class MMStringFormater
  {
    public delegate string GetFormaterValue(string orgValue);
    public delegate string TrimFormaterValue(ref string orgValue);

    public string parameterName;
    public string description;
    /// <summary>
    /// Neither constructor assigns this, so DisplayName returns null unless this public field is
    /// set directly.
    /// </summary>
    public string displayName;

    public string Name { get { return parameterName; } }
    public string Description { get { return description; } }
    public string DisplayName { get { return displayName; } }

    public MMStringFormater(string parameterName, string description, GetFormaterValue OnGetFormaterValue)
    {
      this.parameterName = parameterName;
      this.description = description;
      this.OnGetFormaterValue += OnGetFormaterValue;
    }

    public MMStringFormater(string parameterName, string description, GetFormaterValue OnGetFormaterValue, TrimFormaterValue OnTrimFormaterValue)
    {
      this.parameterName = parameterName;
      this.description = description;
      this.OnGetFormaterValue += OnGetFormaterValue;
      this.OnTrimFormaterValue += OnTrimFormaterValue;
    }

    public event GetFormaterValue OnGetFormaterValue;
    public event TrimFormaterValue OnTrimFormaterValue;

    public string GetValue(string orgValue)
    {
      if (OnGetFormaterValue != null)
        return OnGetFormaterValue(orgValue);

      return UnStripParam(orgValue);
    }

    /// <summary>
    /// orgValue is passed by reference so the handler can consume the matched text from the front
    /// of the caller's string.
    /// </summary>
    public string TrimValue(ref string orgValue)
    {
      if (OnTrimFormaterValue != null)
        return OnTrimFormaterValue(ref orgValue);

      return null;
    }

    public static string StripParam(string param)
    {
      param = param.Replace("[%", "");
      param = param.Replace("%]", "");

      return param;
    }

    public static string UnStripParam(string param)
    {
      return "[%" + param + "%]";
    }
  }
}
