using System;

namespace MilaVia.Classes
{
    public class MMVersion
    {
      public static string UNKNOWN_VERSION = "0.0.0.0";

      /// <summary>
      /// Compare two versions
      /// </summary>
      /// <param name="sVersion1">Version to compare</param>
      /// <param name="sVersion2">Version for comparasment</param>
      /// <returns>
      /// Number grater then zero if Version1 is bigger then Version2
      /// Zero if both versions are equal.
      /// Number less then zero if Version2 is bigger then Version1
      /// </returns>
      public static int CompareVersions(string sVersion1, string sVersion2)
      {
        if (sVersion1 == null)
          sVersion1 = UNKNOWN_VERSION;

        if (sVersion2 == null)
          sVersion2 = UNKNOWN_VERSION;

        string[] sVer1 = sVersion1.Split('.');
        string[] sVer2 = sVersion2.Split('.');

        for (int i = 0; i < Math.Max(sVer1.Length, sVer2.Length); i++)
        {
          int iVer1 = i < sVer1.Length ? MMUtils.GetAsInt(sVer1[i], -1) : -1;
          int iVer2;

          if (i < sVer2.Length)
            iVer2 = MMUtils.GetAsInt(sVer2[i], -1);
          else
            iVer2 = -1;

          int iDiff = iVer1.CompareTo(iVer2);
          if (iDiff != 0)
            return (iDiff);
        }

        return (0);
      }
    }
}
