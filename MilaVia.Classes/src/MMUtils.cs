/*
 * Static helpers that keep no state of their own: conversions of any object to text or an integer
 * that tolerate null, a copy of a DataTable, folder creation, saving an image and handing its path
 * to the desktop as wallpaper, disposing images followed by a forced collection, Euclid's
 * remainder loop, and reading, writing or deleting one registry value under a subkey.
 * SetAsWallpaper builds on CheckOrCreateDirectory, and GetAsInt builds on IsEmptyString.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data;
using System.IO;
using Microsoft.Win32;

namespace MilaVia.Classes
{
    public class MMUtils
    {
      #region System

      /// <summary>
      /// Emptiness is judged by the object's text, so 0 is not empty because its text is "0". Null
      /// is empty, and so is any object whose ToString gives "".
      /// </summary>
      public static bool IsEmptyString(object str)
      {
        if (str == null)
          return true;

        if (string.IsNullOrEmpty(str.ToString()))
          return true;

        return false;
      }

      public static string ToString(object str)
      {
        if (str == null)
          return "";

        return (str.ToString());
      }

      public static string GetAsString(object str)
      {
        if (str == null)
          return null;

        return (str.ToString());
      }

      /// <summary>
      /// Null or empty text gives the default at once. Otherwise Convert.ToInt32 does the work, and
      /// any failure also gives the default: ("12", 7) gives 12, while ("x", 7) fails to parse and
      /// gives 7.
      /// </summary>
      public static int GetAsInt(object Object, int iDefaultValue)
      {
        int res = iDefaultValue;

        if (!IsEmptyString(Object))
        {
          try
          {
            res = Convert.ToInt32(Object);
          }
          catch
          {
            res = iDefaultValue;
          }
        }

        return res;
      }

      public static DataTable CopyDataTable(DataTable source)
      {
        DataTable result = null;

        if (source != null)
        {
          // Clone copies only the schema, and ImportRow then copies each row's values, so editing
          // the copy leaves the source rows unchanged.
          result = source.Clone();
          foreach (DataRow dr in source.Rows)
          {
            result.ImportRow(dr);
          }
        }

        return result;
      }

      public static void ReplaceValues(ref float value1, ref float value2)
      {
        float temp = value1;
        value1 = value2;
        value2 = temp;
      }

      public static bool CheckOrCreateDirectory(string sDirectory)
      {
        if (!Directory.Exists(sDirectory))
        {
          Directory.CreateDirectory(sDirectory);
        }
        
        return Directory.Exists(sDirectory);
      }

      /// <summary>
      /// Convert.ToInt32 rounds to the nearest integer and sends ties to the even one. So 2.4 and
      /// 1.6 both become 2 and compare equal, while 2.5 becomes 2 and 3.5 becomes 4.
      /// </summary>
      public static bool CompareAsInt(float x1, float x2)
      {
        return (Convert.ToInt32(x1) == Convert.ToInt32(x2));
      }

      #endregion

      public static bool SetAsWallpaper(Image img, string imagePath)
      {
        if (img != null)
        {
          string dir = Path.GetDirectoryName(imagePath);
          if (CheckOrCreateDirectory(dir))
          {
            img.Save(imagePath, ImageFormat.Bmp);
            int iResult = MMWin32.SystemParametersInfo(MMWin32.SPI_SETDESKWALLPAPER, 0, imagePath, MMWin32.SPIF_UPDATEINIFILE);
            
            // A nonzero result from the system call counts as success; a null image or a folder
            // that cannot be made returns false before that.
            return (iResult != 0);
          }
        }

        return false;
      }

      public static void DisposeImage(ref Image disposableObject)
      {
        if (disposableObject != null)
        {
          disposableObject.Dispose();
          disposableObject = null;

          // After the image is disposed and the caller's variable cleared, a full collection runs,
          // and the call blocks until pending finalizers have finished.
          GC.Collect();
          GC.WaitForPendingFinalizers();
        }
      }

      public static void DisposeBitmap(ref Bitmap disposableObject)
      {
        if (disposableObject != null)
        {
          disposableObject.Dispose();
          disposableObject = null;

          GC.Collect();
          GC.WaitForPendingFinalizers();
        }
      }

      public static bool IsEmpty(object[] array)
      {
        if (array == null)
          return true;

        if (array.Length == 0)
          return true;

        return false;
      }

      public static int NWD(int a, int b)
      {
        int temp;
        // Each pass replaces (a, b) by (b, a mod b) until b is 0. For 12 and 18 the pairs run (18,
        // 12), (12, 6), (6, 0), giving 6. If b starts at 0, a is returned unchanged.
        while (b != 0)
        {
          temp = a % b;
          a = b;
          b = temp;
        }

        return a;
      }

      public static object ReadFromRegistry(RegistryKey mainRegistryKey, string SubKey, string Key)
      {
        if (mainRegistryKey == null)
          return null;

        RegistryKey regkey = mainRegistryKey.OpenSubKey(SubKey);
        if (regkey != null)
        {
          object obj = regkey.GetValue(Key);
          regkey.Close();
          
          return obj;
        }

        return null;
      }

      public static void SaveToRegistry(object value, RegistryKey mainRegistryKey, string SubKey, string Key)
      {
        if (mainRegistryKey == null)
          return;

        RegistryKey regkey = mainRegistryKey .OpenSubKey(SubKey, true);
        if (regkey == null)
          regkey = value == null ? null : mainRegistryKey.CreateSubKey(SubKey);
        else
          if (value == null)
          {
            // Passing false makes deleting an absent value a no-op rather than an error.
            regkey.DeleteValue(Key, false);
            regkey.Close();
            return;
          }
          
        if (regkey != null)
        {
          regkey.SetValue(Key, value);
          regkey.Close();
        }
      }
    }
}
