/*
 * An ordered list of placeholder formatters that both expands templates and decodes strings back
 * against them. FormatString replaces each [%name%] token with its formatter's value. ParseString
 * walks a template left to right: each formatter's trim handler consumes its value from the input,
 * while literal characters are skipped one for one. The static date and Strip* helpers serve as
 * ready-made handlers, and the Strip* ones are built on StripValue.
 */
using System;
using System.Collections.Generic;

namespace MilaVia.Classes
{
  public class MMStringFormaters : List<MMStringFormater>
  {
    public MMStringFormaters()
    {
    }

    /// <summary>
    /// Exact, case-sensitive match; with duplicate names the first in list order wins.
    /// </summary>
    MMStringFormater FindFormater(string ParamName)
    {
      foreach (MMStringFormater sf1 in this)
      {
        if (ParamName == sf1.parameterName)
          return sf1;
      }

      return null;
    }

    #region Some default functions

    /// <summary>
    /// Uses the parameter name as a DateTime format string, so a formatter named yyyy expands to
    /// the current four-digit year.
    /// </summary>
    public static string GetDateTimeValue(string orgValue)
    {
      return DateTime.Now.ToString(orgValue);
    }

    public static string GetDateTimeValueUpCase(string orgValue)
    {
      return DateTime.Now.ToString(orgValue).ToUpper();
    }

    static bool ContainsChar(IList<char> chars, char chr)
    {
      if (chars == null)
        return false;

      return chars.Contains(chr);
    }

    /// <summary>
    /// Consumes matching characters from the front of orgValue; lenght is the exact count wanted,
    /// or negative for as many as match. With lenght 3 and letters only, ABC12 gives ABC and leaves
    /// 12, while AB1 and AB both give null. With lenght -1, abc-1 gives abc and leaves -1, and a
    /// non-matching first character gives null. Characters taken before a failure stay removed from
    /// orgValue.
    /// </summary>
    static string StripValue(ref string orgValue, int lenght, bool letters, bool numbers, IList<char> validChars)
    {
      string s = null;

      if (!string.IsNullOrEmpty(orgValue))
      {
        while (orgValue.Length > 0 && lenght != 0)
        {
          char chr = orgValue[0];
          lenght--;

          if ((letters && char.IsLetter(chr)) ||
              (numbers && char.IsNumber(chr)) ||
              (ContainsChar(validChars, chr))) //any char
          {
            s += chr;
            orgValue = orgValue.Remove(0, 1);
          }
          else
          {
            // A value of zero or above here means the fixed count was not filled, while a negative
            // one means unlimited mode simply ran out of matches.
            if (lenght >= 0)
              return null;

            else   //no more chars in lenght
              return s;
          }
        }
      }

      // Covers input that ends, or is null or empty, before a fixed count is reached.
      if (lenght > 0)
        return null;

      return s;
    }

    public static string Strip3LetterCode(ref string orgValue)
    {
      return StripValue(ref orgValue, 3, true, false, null);
    }

    public static string Strip2LetterCode(ref string orgValue)
    {
      return StripValue(ref orgValue, 2, true, false, null);
    }

    public static string Strip1LetterValue(ref string orgValue)
    {
      return StripValue(ref orgValue, 1, true, false, null);
    }

    public static string Strip2LetterValue(ref string orgValue)
    {
      return StripValue(ref orgValue, 2, true, false, null);
    }

    public static string Strip2DigitValue(ref string orgValue)
    {
      return StripValue(ref orgValue, 2, false, true, null);
    }

    public static string Strip4DigitValue(ref string orgValue)
    {
      return StripValue(ref orgValue, 4, false, true, null);
    }

    public static string StripAllLetters(ref string orgValue)
    {
      return StripValue(ref orgValue, -1, true, false, null);
    }

    public static string StripAllNumbers(ref string orgValue)
    {
      return StripValue(ref orgValue, -1, false, true, null);
    }

    public static string StripName(ref string orgValue)
    {
      IList<char> validChars = new List<char>();
      validChars.Add('-');

      return StripValue(ref orgValue, -1, true, true, validChars);
    }

    public static string StripNameWithSpace(ref string orgValue)
    {
      IList<char> validChars = new List<char>();
      validChars.Add('-');
      validChars.Add(' ');

      return StripValue(ref orgValue, -1, true, true, validChars);
    }

    public static string StripAllNumbersOrLetters(ref string orgValue)
    {
      return StripValue(ref orgValue, -1, true, true, null);
    }

    public static string Strip2NumbersOrLetters(ref string orgValue)
    {
      return StripValue(ref orgValue, 2, true, true, null);
    }

    public static string StripWholeLine(ref string orgValue)
    {
      IList<char> validChars = new List<char>();
      validChars.Add('.');
      validChars.Add(' ');

      return StripValue(ref orgValue, -1, true, true, validChars);
    }

    #endregion

    /// <summary>
    /// Formatters apply in list order, so text produced by one can be expanded again by a later
    /// one. A formatter without a get handler leaves its token as it is, and a get handler
    /// returning null makes String.Replace remove the token.
    /// </summary>
    public string FormatString(string inputString)
    {
      string ret = inputString;

      foreach (MMStringFormater sf in this)
      {
        string from = MMStringFormater.UnStripParam(sf.parameterName);
        string to = sf.GetValue(sf.parameterName);

        ret = ret.Replace(from, to);
      }

      return ret;
    }

    /// <summary>
    /// On any decoding failure this returns null with errorMessage set. It also returns null, with
    /// an empty message, when format is null or empty. Literal template characters are skipped by
    /// position, never compared, and input left after the template ends is ignored. For example,
    /// template [%A%]-[%B%] on 12-34 with two-digit handlers yields A=12 and B=34.
    /// </summary>
    public IList<MMStringFormaterValue> ParseString(string format, string formatedString, out string errorMessage, bool bIncludeUnknownParameters)
    {
      errorMessage = "";
      List<MMStringFormaterValue> lstSfv = null;

      if (!string.IsNullOrEmpty(format))
      {
        lstSfv = new List<MMStringFormaterValue>();

        while (format.Length > 0)
        {
          if (format.StartsWith("[%"))  //parameter
          {
            // posEnd + 2 below is the length of the whole token up to and including %], so
            // removing it leaves the template text after the placeholder.
            int posEnd = format.IndexOf("%]");
            string paramName = format.Substring(2, posEnd - 2);
            MMStringFormater sf = FindFormater(paramName);

            if (sf != null)
            {
              MMStringFormaterValue sfv = new MMStringFormaterValue();
              sfv.parameterName = paramName;
              sfv.parameterValue = sf.TrimValue(ref formatedString);

              if (sfv.parameterValue != null)
              {
                lstSfv.Add(sfv);

                format = format.Remove(0, posEnd + 2);
                continue;
              }
            }

            //cannot decode
            if (sf != null)
              errorMessage = "Problem decoding string. Parameter name '" + sf.parameterName + "' on <" + format + ">";
            else
            {
              // Unknown placeholders are recorded with a null value and consume nothing, so the
              // next template part starts at the same input position.
              if (bIncludeUnknownParameters)
              {
                MMStringFormaterValue sfv = new MMStringFormaterValue();
                sfv.parameterName = paramName;
                sfv.parameterValue = null;

                lstSfv.Add(sfv);

                format = format.Remove(0, posEnd + 2);
                continue;
              }
              else
                errorMessage = "Problem decoding string. Parameter '" + paramName + " not found.";
            }

            return null;
          }
          else
          {
            // Only an empty input stops parsing here; a null input lets the template advance
            // without consuming anything.
            if (formatedString == "")
            {
              errorMessage = "Problem decoding string. The string ends before <" + format + ">";
              return null;
            }
            format = format.Remove(0, 1);

            if (formatedString != null)
              formatedString = formatedString.Remove(0, 1);
          }
        }
      }

      return lstSfv;
    }
  }
}
