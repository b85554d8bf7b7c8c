/*
 * Exercises the MilaVia helpers one group of calls per test: the log buffer, file-dialog filters,
 * image format lookup, the folder scan, log messages, reflection and cloning, string formatters,
 * version comparison and the MMUtils calls. Each test builds its own inputs. Files and folders go
 * under Desk.Folder and registry values under a key named by a fresh GUID, so tests do not read
 * each other's data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using MilaVia.Classes;
using MilaVia.Types;
using Microsoft.Win32;
using Xunit;

namespace TopIcon.Tests
{
  /// <summary>The public calls of MilaVia beside the settings file.</summary>
  public class LibraryTests
  {
    /// <summary>
    /// Reads every slot from 0 to Size-1 through GetAt, so the compared arrays show empty slots as
    /// null, in index order.
    /// </summary>
    static object[] Held(MMCustomMessagesLogBuffer buffer)
    {
      object[] held = new object[buffer.Size];
      for (int i = 0; i < held.Length; i++)
        held[i] = buffer.GetAt(i);
      return held;
    }

    [Fact]
    public void TheLogBufferKeepsTheNewestEntriesThroughWrapsAndResizes()
    {
      MMCustomMessagesLogBuffer buffer = new MMCustomMessagesLogBuffer(3);
      for (int i = 1; i <= 5; i++)
        buffer.Add(i);
      // Five adds into three slots keep only the newest three, in order of arrival.
      Assert.Equal(new object[] { 3, 4, 5 }, Held(buffer));
      buffer.Size = 2;
      // Shrinking to 2 drops the oldest remaining entry, 3.
      Assert.Equal(new object[] { 4, 5 }, Held(buffer));
      buffer.Size = 4;
      buffer.Add(6);
      // Growing to 4 keeps 4 and 5 at the front, the next add puts 6 in slot 2, and slot 3 stays
      // null.
      Assert.Equal(new object[] { 4, 5, 6, null }, Held(buffer));
      buffer.SetAt(0, 9);
      Assert.Equal(9, buffer.GetAt(0));
      // Index 4 is one past the last slot when Size is 4, and it reads as null rather than
      // throwing.
      Assert.Null(buffer.GetAt(4));
      buffer.Clear();
      // Clear empties the slots but keeps the size of four.
      Assert.Equal(new object[4], Held(buffer));
    }

    [Fact]
    public void FileDialogFiltersForOpenAndForSave()
    {
      MMFileFormats formats = new MMFileFormats();
      formats.Add("txt", "Text file");
      formats.Add(new MMFileFormat("src", "Source file", MMFileOperationSupported.operation_Open));
      formats.Add(new MMFileFormat("rep", "Report file", MMFileOperationSupported.operation_Save));
      // The Open filter lists only formats that allow opening: txt, which was added with just an
      // extension and a name, and src, but not the save-only rep. It has no combined entry and no
      // All Files entry.
      Assert.Equal("Text file(*.txt)|*.txt|Source file(*.src)|*.src", formats.GetFileDialogFilter(MMFileOperationSupported.operation_Open));
      // The Save filter starts with a combined entry of every save format, then lists each format,
      // then ends with All Files.
      Assert.Equal("Supported file types(*.txt;*.rep)|*.txt;*.rep|Text file(*.txt)|*.txt|Report file(*.rep)|*.rep|All Files|*.*",
                   formats.GetFileDialogFilter(MMFileOperationSupported.operation_Save));
      // A format with two extensions lists both, separated by "; ".
      Assert.Contains("|Jpeg file(*.jpg; *.jpeg)|*.jpg; *.jpeg|", new MMImageFormats().GetFileDialogFilter(MMFileOperationSupported.operation_Open));
    }

    [Fact]
    public void ImageFormatsAreFoundByFormatExtensionAndIndex()
    {
      MMImageFormats formats = new MMImageFormats();
      Assert.Equal(new[] { "jpg", "jpeg" }, formats.Find(ImageFormat.Jpeg).Extensions);
      // Extension lookup ignores case and a leading dot, so ".JPEG" finds the very object that
      // Find returned.
      Assert.Same(formats.Find(ImageFormat.Jpeg), formats.GetImageFormatFromExtension(".JPEG"));
      Assert.Null(formats.GetImageFormatFromExtension("txt"));
      Assert.Equal(ImageFormat.Gif, formats.GetFormatAtIndex(1).ImageFormat);
      // An index equal to Count, one past the end, gives null.
      Assert.Null(formats.GetFormatAtIndex(formats.Count));
    }

    [Fact]
    public void ScanForFilesReportsAFoldersFilesBeforeItsSubfolders()
    {
      string root = Path.Combine(Desk.Folder, Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(root, "sub"));
      File.WriteAllText(Path.Combine(root, "sub", "b.txt"), "");
      File.WriteAllText(Path.Combine(root, "a.txt"), "");
      File.WriteAllText(Path.Combine(root, "c.log"), "");
      List<string> found = new List<string>();
      MMIO.ScanForFiles(root, "*.txt", found.Add);
      // a.txt comes before sub/b.txt even though it was written later, so a folder's own files
      // come before its subfolders. The *.txt pattern leaves out c.log.
      Assert.Equal(new[] { Path.Combine(root, "a.txt"), Path.Combine(root, "sub", "b.txt") }, found);
    }

    [Fact]
    public void LogMessages()
    {
      MMLogMessage message = new MMLogMessage("name", "text");
      Assert.Equal(MMLogMessageType.Info, message.MessageType);
      // The copy constructor keeps the source's timestamp.
      Assert.Equal(message.TimeStamp, new MMLogMessage(message).TimeStamp);
      // The trailing arguments fill the placeholders, so {0} and {1} become 3 and 5.
      MMLogMessage formatted = MMLogMessage.CreateFormattedLogMessage("n", MMLogMessageType.Error, "{0} of {1}", 3, 5);
      Assert.Equal("3 of 5", formatted.Message);
      Assert.Equal(MMLogMessageType.Error, formatted.MessageType);
    }

    /// <summary>
    /// The class is marked Serializable, which the clone test relies on. Its list shows whether the
    /// clone gets its own copy, and its one method carries two attributes.
    /// </summary>
    [Serializable]
    public class Node
    {
      public List<string> Items = new List<string>();

      [Obsolete, System.ComponentModel.Description("d")]
      public void Marked() { }
    }

    [Fact]
    public void ReflectionLoopsAndClones()
    {
      List<string> pairs = new List<string>();
      MMReflection.LoopMethods(typeof(Node), (method, attribute) => pairs.Add(method.Name + ":" + attribute.GetType().Name));
      // The callback runs once per method and attribute pair. The pairs are sorted ordinally so
      // the check does not depend on the order reflection returns.
      Assert.Equal(new[] { "Marked:DescriptionAttribute", "Marked:ObsoleteAttribute" }, pairs.OrderBy(p => p, StringComparer.Ordinal));
      List<string> properties = new List<string>();
      MMReflection.LoopProperties(typeof(MMFileFormat), p => properties.Add(p.Name));
      Assert.Equal(new[] { "DisplayName", "Extension", "Extensions", "OperationSupported" }, properties.OrderBy(p => p, StringComparer.Ordinal));

      Node node = new Node();
      node.Items.Add("a");
      Node copy = (Node)MMReflection.CloneObject(node);
      copy.Items.Add("b");
      // Adding to the clone's list leaves the original with one item, so the clone holds its own
      // list.
      Assert.Single(node.Items);
      Assert.Null(MMReflection.CloneObject(null));
      // LibraryTests is not marked Serializable, and cloning it throws ArgumentException.
      Assert.Throws<ArgumentException>(() => MMReflection.CloneObject(new LibraryTests()));
    }

    /// <summary>
    /// yyyy gets a value function from the current date. CODE and NUM get only strip functions, for
    /// three letters and two digits, so they can be parsed but not filled in.
    /// </summary>
    static MMStringFormaters Formaters()
    {
      MMStringFormaters formaters = new MMStringFormaters();
      formaters.Add(new MMStringFormater("yyyy", "year", MMStringFormaters.GetDateTimeValue));
      formaters.Add(new MMStringFormater("CODE", "code", null, MMStringFormaters.Strip3LetterCode));
      formaters.Add(new MMStringFormater("NUM", "number", null, MMStringFormaters.Strip2DigitValue));
      return formaters;
    }

    [Fact]
    public void StringsAreFormattedAndParsed()
    {
      MMStringFormaters formaters = Formaters();
      // Only [%yyyy%] is replaced, by the year. [%NUM%] has no value function and stays as
      // written.
      Assert.Equal("y" + DateTime.Now.Year + " [%NUM%]", formaters.FormatString("y[%yyyy%] [%NUM%]"));

      string error;
      IList<MMStringFormaterValue> values = formaters.ParseString("[%CODE%]-[%NUM%]", "ABC-12", out error, false);
      Assert.Equal("", error);
      // The pattern is walked in order: CODE strips "ABC", the literal "-" matches, and NUM strips
      // "12". On success error is the empty string.
      Assert.Equal(new[] { "CODE=ABC", "NUM=12" }, Array.ConvertAll(new List<MMStringFormaterValue>(values).ToArray(), v => v.parameterName + "=" + v.parameterValue));
      Assert.Null(formaters.ParseString("[%CODE%]-[%NUM%]", "ABC-1x", out error, false));
      // "1x" fails the two-digit strip, so the result is null and the error names NUM and its
      // placeholder.
      Assert.Equal("Problem decoding string. Parameter name 'NUM' on <[%NUM%]>", error);
      Assert.Null(formaters.ParseString("[%CODE%]-[%NUM%]", "ABC", out error, false));
      // When the input ends after "ABC", the parse fails on the rest of the pattern, which the
      // error quotes.
      Assert.Equal("Problem decoding string. The string ends before <-[%NUM%]>", error);
      Assert.Null(formaters.ParseString("[%X%]", "a", out error, false));
      Assert.Equal("Problem decoding string. Parameter 'X not found.", error);
      // With the last argument true, an unknown placeholder does not stop the parse, and X is
      // returned with a null value.
      Assert.Null(formaters.ParseString("[%X%]", "a", out error, true)[0].parameterValue);
    }

    [Fact]
    public void StripFunctionsTakeWhatFitsFromTheFront()
    {
      string text = "ab-c d";
      Assert.Equal("ab-c", MMStringFormaters.StripName(ref text));
      // StripName takes "ab-c", hyphen included, stops at the space, and leaves " d" in text
      // through ref.
      Assert.Equal(" d", text);
      text = "1a";
      // "1a" has only one leading digit, so the two-digit strip gives null.
      Assert.Null(MMStringFormaters.Strip2DigitValue(ref text));
      text = "2024x";
      // StripAllNumbers takes every leading digit, not just two.
      Assert.Equal("2024", MMStringFormaters.StripAllNumbers(ref text));
      text = "A";
      // A single letter is too short for a two-letter code.
      Assert.Null(MMStringFormaters.Strip2LetterCode(ref text));
      Assert.Equal(DateTime.Now.ToString("yyyy").ToUpper(), MMStringFormaters.GetDateTimeValueUpCase("yyyy"));
    }

    [Fact]
    public void VersionsOfDifferentLengthsCompare()
    {
      Assert.True(MMVersion.CompareVersions("1.2", "1.2.1") < 0);
      Assert.True(MMVersion.CompareVersions("1.2.1", "1.2") > 0);
      Assert.True(MMVersion.CompareVersions("1.10", "1.9") > 0);
      // Parts compare as numbers, and a version with an extra part is greater. A null version
      // compares equal to 0.0.0.0.
      Assert.Equal(0, MMVersion.CompareVersions(null, "0.0.0.0"));
    }

    [Fact]
    public void ImageResolutionText()
    {
      Assert.Equal("3x6", new MMImageRes(3.4f, 5.6f).ToString());
    }

    [Fact]
    public void UtilityHelpers()
    {
      Assert.True(MMUtils.IsEmptyString(""));
      // The text of 0 is "0", so it is not empty.
      Assert.False(MMUtils.IsEmptyString(0));
      Assert.Equal(12, MMUtils.GetAsInt("12", 7));
      Assert.Equal(7, MMUtils.GetAsInt("x", 7));
      Assert.Equal(6, MMUtils.NWD(12, 18));
      DataTable table = new DataTable();
      table.Columns.Add("a");
      table.Rows.Add("1");
      DataTable copy = MMUtils.CopyDataTable(table);
      copy.Rows[0][0] = "2";
      // The source row keeps "1" after the copy's row is set to "2".
      Assert.Equal("1", table.Rows[0][0]);
      string folder = Path.Combine(Desk.Folder, Guid.NewGuid().ToString("N"), "new");
      // Both the GUID folder and "new" are missing, and one call creates them together.
      Assert.True(MMUtils.CheckOrCreateDirectory(folder));
      Image image = new Bitmap(2, 2);
      MMUtils.DisposeImage(ref image);
      // DisposeImage clears the caller's variable through ref.
      Assert.Null(image);
    }

    [Fact]
    public void RegistryValuesAreSavedReadAndDeleted()
    {
      string key = @"Software\MilaViaTests\" + Guid.NewGuid().ToString("N");
      // The subkey does not exist yet, so it is created to hold the value.
      MMUtils.SaveToRegistry("v", Registry.CurrentUser, key, "Name");
      Assert.Equal("v", MMUtils.ReadFromRegistry(Registry.CurrentUser, key, "Name"));
      // A null value deletes the stored value and leaves the subkey in place.
      MMUtils.SaveToRegistry(null, Registry.CurrentUser, key, "Name");
      Assert.Null(MMUtils.ReadFromRegistry(Registry.CurrentUser, key, "Name"));
      // With no subkey and a null value, nothing is created, so nothing can be read back.
      MMUtils.SaveToRegistry(null, Registry.CurrentUser, key + "-none", "Name");
      Assert.Null(MMUtils.ReadFromRegistry(Registry.CurrentUser, key + "-none", "Name"));
      // A null root key reads as null.
      Assert.Null(MMUtils.ReadFromRegistry(null, key, "Name"));
    }

    [Fact]
    public void SetAsWallpaperSavesABitmapAndTheDesktopShowsIt()
    {
      // The bitmap's folder does not exist yet, so SetAsWallpaper has to create it.
      string bmp = Path.Combine(Desk.Folder, Guid.NewGuid().ToString("N"), "wallpaper.bmp");
      string record = Path.Combine(Desk.Folder, Guid.NewGuid().ToString("N") + ".wallpaper");
      Environment.SetEnvironmentVariable("USER32_STUB_WALLPAPER", record);
      Assert.True(MMUtils.SetAsWallpaper(new Bitmap(4, 3), bmp));
      // The variable names a record file, and after the call that file must hold the saved
      // bitmap's path.
      Assert.Equal(bmp, File.ReadAllText(record));
      using (Image saved = Image.FromFile(bmp))
        Assert.Equal(ImageFormat.Bmp.Guid, saved.RawFormat.Guid);
    }

    [Fact]
    public void SetAsWallpaperIsFalseWhenTheDesktopRefuses()
    {
      Environment.SetEnvironmentVariable("USER32_STUB_WALLPAPER", Path.Combine(Desk.Folder, "no-such-folder", "record"));
      // The record path points into a folder that does not exist, and the test expects false in
      // that case.
      Assert.False(MMUtils.SetAsWallpaper(new Bitmap(4, 3), Path.Combine(Desk.Folder, "refused.bmp")));
      // A null image returns false before anything is saved.
      Assert.False(MMUtils.SetAsWallpaper(null, Path.Combine(Desk.Folder, "none.bmp")));
    }
  }
}
