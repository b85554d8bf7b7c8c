/*
 * Builds the list of System.Drawing image formats and resolves an ImageFormat or an extension to
 * its entry. Extensions that share an ImageFormat are merged into one entry, so jpg and jpeg
 * appear as a single filter line.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using MilaVia.Types;

namespace MilaVia.Classes
{
  public class MMImageFormats : MMFileFormats
  {
    public MMImageFormats()
    {
      Add(ImageFormat.Bmp, "bmp", "Bitmap file");
      Add(ImageFormat.Gif, "gif", "Gif file");
      Add(ImageFormat.Jpeg, "jpg", "Jpeg file");
      Add(ImageFormat.Jpeg, "jpeg", "Jpeg file");
      Add(ImageFormat.Png, "png", "Png file");
      Add(ImageFormat.Tiff, "tif", "Tiff file");
      Add(ImageFormat.Tiff, "tiff", "Tiff file");
      Add(ImageFormat.Wmf, "wmf", "Wmf file");
      Add(ImageFormat.Icon, "ico", "Icon file");
    }

    /// <summary>
    /// Matches ImageFormat by its Guid (Equals), so an image's RawFormat is found too, and returns
    /// null when nothing matches.
    /// </summary>
    public MMImageFormat Find(ImageFormat imageFormat)
    {
      foreach (MMImageFormat f in this)
        if (f.ImageFormat.Equals(imageFormat))
          return f;
      return null;
    }

    public MMImageFormat GetFormatAtIndex(int index)
    {
      if (index < Count)
        return this[index] as MMImageFormat;
      return null;
    }

    public void Add(ImageFormat imageFormat, string extension, string displayName, MMFileOperationSupported operation)
    {
      // A second extension for an ImageFormat already in the list is appended to that entry. The
      // display name and operation from the first call are kept.
      MMImageFormat format = Find(imageFormat);
      if (format == null)
      {
        format = new MMImageFormat(imageFormat, extension, displayName, operation);
        Add(format);
      }
      else
        format.Extensions.Add(extension);
    }

    public void Add(ImageFormat imageFormat, string extension, string displayName)
    {
      Add(imageFormat, extension, displayName, MMFileOperationSupported.operation_OpenSave);
    }

    public MMImageFormat GetImageFormatFromExtension(string extension)
    {
      // The comparison ignores case and one leading dot, so .JPEG finds the Jpeg entry through its
      // jpeg extension.
      extension = extension.ToUpper();
      if (extension.StartsWith("."))
        extension = extension.Remove(0, 1);
      foreach (MMImageFormat imageFormat in this)
        foreach (string value in imageFormat.Extensions)
          if (value.ToUpper() == extension)
            return imageFormat;
      return null;
    }
  }
}
