/*
 * Walks a directory tree depth first and passes every matching file path to a callback. The files
 * of a folder are reported before its subfolders are searched, an empty pattern selects all files,
 * and without a callback nothing is scanned.
 */
using MilaVia.Types;
using System.IO;

namespace MilaVia.Classes
{
  public class MMIO
  {
    public static void ScanForFiles(string directory, string fileSearchPattern, OnProcessFile onProcessFile)
    {
      if (onProcessFile == null)
        return;
      string[] fileList = null;
      if (string.IsNullOrEmpty(fileSearchPattern))
        fileList = Directory.GetFiles(directory);
      else
        fileList = Directory.GetFiles(directory, fileSearchPattern);
      if (fileList != null)
      {
        foreach (string f in fileList)
          onProcessFile(f);
      }
      string[] directoryList = Directory.GetDirectories(directory);
      foreach (string d in directoryList)
        ScanForFiles(d, fileSearchPattern, onProcessFile);
    }

  }
}
