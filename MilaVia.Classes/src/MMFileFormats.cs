/*
 * A list of file formats that turns its entries into a Windows Forms file dialog filter string for
 * reading or for writing.
 */
using System.Collections.Generic;
using System.Text;
using MilaVia.Types;

namespace MilaVia.Classes
{
  public class MMFileFormats : List<MMFileFormat>
  {
    public void Add(string extension, string displayName)
    {
      Add(new MMFileFormat(extension, displayName));
    }

    public string GetFileDialogFilter(MMFileOperationSupported operation)
    {
      StringBuilder sb = new StringBuilder();
      StringBuilder allFilesSB = new StringBuilder();
      StringBuilder resSB = new StringBuilder();

      foreach (MMFileFormat format in this)
      {
        // Formats marked for the opposite operation are skipped. Any other value, including
        // operation_OpenSave, is listed for both operations.
        if ((operation == MMFileOperationSupported.operation_Open && format.OperationSupported == MMFileOperationSupported.operation_Save) ||
            (operation == MMFileOperationSupported.operation_Save && format.OperationSupported == MMFileOperationSupported.operation_Open))
          continue;

        StringBuilder ext = new StringBuilder();
        foreach (string s in format.Extensions)
        {
          if (ext.Length > 0)
            ext.Append("; ");
          ext.Append("*." + s);
        }

        if (resSB.Length > 0)
          resSB.Append("|");
        // Each format becomes a description and pattern pair. For example, Jpeg with jpg and jpeg
        // gives Jpeg file(*.jpg; *.jpeg)|*.jpg; *.jpeg.
        resSB.Append(format.DisplayName + "(" + ext + ")|" + ext.ToString());
        if (allFilesSB.Length > 0)
          allFilesSB.Append(";");
        allFilesSB.Append(ext);
      }

      // Only when writing is a combined entry of all listed patterns placed first and an All Files
      // entry placed last.
      if (operation == MMFileOperationSupported.operation_Save)
      {
        sb.Append("Supported file types(" + allFilesSB.ToString() + ")|" + allFilesSB.ToString() + "|");
      }
      sb.Append(resSB.ToString());
      if (operation == MMFileOperationSupported.operation_Save)
      {
        sb.Append("|All Files|*.*");
      }
      return sb.ToString();
    }
  }
}
