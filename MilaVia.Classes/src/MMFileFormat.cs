/*
 * Describes one file format: a display name, a list of extensions whose first item is the primary
 * one, and the operation the format supports. MMFileFormats reads these values to build dialog
 * filters.
 */
using System.Collections.Generic;
using MilaVia.Types;
using System.Drawing.Imaging;

namespace MilaVia.Classes
{
  public class MMFileFormat
  {
    private IList<string> extensions;
    private string displayName;
    private MMFileOperationSupported operationSupported;

    public MMFileFormat(string extension, string displayName)
    {
      // The list is exposed through Extensions and can grow later, as MMImageFormats does when it
      // merges extensions of one image format.
      extensions = new List<string>();
      extensions.Add(extension);
      this.displayName = displayName;
    }

    public MMFileFormat(string extension, string displayName, MMFileOperationSupported operationSupported)
      : this(extension, displayName)
    {
      this.operationSupported = operationSupported;
    }

    public IList<string> Extensions 
    { 
      get { return extensions; } 
    }

    public string Extension
    {
      get
      {
        if (extensions != null && extensions.Count > 0)
          return extensions[0];
        return null;
      }
    }

    public string DisplayName
    {
      get { return displayName; }
    }

    public MMFileOperationSupported OperationSupported
    {
      get { return operationSupported; }
    }
  }
}
