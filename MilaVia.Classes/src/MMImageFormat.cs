/*
 * Ties a System.Drawing ImageFormat to a file format entry, so dialog filters and extension
 * lookups can yield the matching ImageFormat.
 */
using System.Drawing.Imaging;
using MilaVia.Types;

namespace MilaVia.Classes
{
  public class MMImageFormat : MMFileFormat
  {
    private ImageFormat imageFormat;

    public ImageFormat ImageFormat
    {
      get { return imageFormat; }
    }

    public MMImageFormat(ImageFormat imageFormat, string extension, string displayName)
      : base(extension, displayName)
    {
      this.imageFormat = imageFormat;
    }

    public MMImageFormat(ImageFormat imageFormat, string extension, string displayName, MMFileOperationSupported operation)
      : base(extension, displayName, operation)
    {
      this.imageFormat = imageFormat;
    }
  }
}
