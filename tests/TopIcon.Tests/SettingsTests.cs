/*
 * Tests the XML settings holder by writing typed values under a section and a key, then reading
 * them back through the same holder or a second one opened on the same path. Each test gets its
 * own file path, so the tests share no settings. Besides the round trip, the tests fix the
 * expected behaviour for missing or unparsable values, a key prefix, deleting a section, password
 * storage, and files that cannot be written, created or read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using MilaVia.Classes;
using Xunit;

namespace TopIcon.Tests
{
  /// <summary>MMSettingsHolder: the XML settings file of typed values.</summary>
  public class SettingsTests
  {
    /// <summary>
    /// xUnit makes a new class instance for each test, so each test gets a new random folder. The
    /// folder does not exist yet, so the tests rely on the holder creating it, and the read-only
    /// test can delete it without disturbing other tests.
    /// </summary>
    readonly string path = Path.Combine(Desk.Folder, Guid.NewGuid().ToString("N"), "settings.xml");

    /// <summary>
    /// This type is stored by SaveProperites and refilled by LoadProperites. Its members mix plain
    /// values, an array, a list, a get-only property and a property that is never set before
    /// saving.
    /// </summary>
    public class Options
    {
      public string Name { get; set; }
      public bool Enabled { get; set; }
      public int Count { get; set; }
      public string[] Tags { get; set; }
      public List<string> Files { get; set; }
      /// <summary>
      /// This property has no setter, so the load must cope with a property it cannot assign.
      /// </summary>
      public string Kind { get { return "options"; } }
      /// <summary>
      /// Ratio is 0 when the object is saved and set to 0.5 before loading. Since 0.5 is still
      /// expected afterwards, loading must not overwrite this double.
      /// </summary>
      public double Ratio { get; set; }
    }

    [Fact]
    public void AReopenedFileReadsBackEveryTypedValue()
    {
      DateTime when = new DateTime(2020, 5, 6, 7, 8, 9);
      DataTable table = new DataTable("People");
      table.Columns.Add("Name");
      table.Rows.Add("Ann");
      MMSettingsHolder settings = new MMSettingsHolder(path);
      settings.SetStringValue("Main", "Text", "hello");
      settings.SetIntValue("Main", "Int", 42);
      // 5000000000 is above int.MaxValue (2147483647), so reading back the same number shows the
      // long value kept all 64 bits.
      settings.SetLongValue("Main", "Long", 5000000000);
      settings.SetBoolValue("Main", "Bool", true);
      // A null bool is written here. Reading it with a default of true still gives true, so the
      // null did not store false.
      settings.SetBoolValue("Main", "Kept", (bool?)null);
      settings.SetDateTimeValue("Main", "Date", when);
      settings.SetStringTableValue("Main", "Strings", new[] { "a", "b" });
      settings.SetIntTableValue("Main", "Ints", new[] { 1, 2 });
      settings.SetDateTimeTableValue("Main", "Dates", new[] { when });
      settings.SetColor("Main", "Color", Color.FromArgb(10, 20, 30));
      settings.SetDataTableValue("Main", "Table", table);
      // The section name is an image path with slashes and a space, which must be kept as given.
      settings.SetIntValue("/tmp/a sticker.gif", "Left", 7);
      MMSettingsHolder.SaveProperites("Options", new Options { Name = "n", Enabled = true, Count = 3, Tags = new[] { "t" }, Files = new List<string> { "f" } }, settings);

      // A second holder on the same path proves the values reached the file and were not only held
      // in memory. Typing it as the interface checks the getters through that interface.
      IMMSettingsHolder reopened = new MMSettingsHolder(path);
      Assert.Equal("hello", reopened.GetStringValue("Main", "Text", null));
      Assert.Equal(42, reopened.GetIntValue("Main", "Int", 0));
      Assert.Equal(5000000000, reopened.GetLongValue("Main", "Long", 0));
      Assert.True(reopened.GetBoolValue("Main", "Bool", false));
      Assert.True(reopened.GetBoolValue("Main", "Kept", true));
      Assert.Equal(when, reopened.GetDateTimeValue("Main", "Date", DateTime.MinValue));
      Assert.Equal(new[] { "a", "b" }, reopened.GetStringTableValue("Main", "Strings", null));
      Assert.Equal(new[] { 1, 2 }, reopened.GetIntTableValue("Main", "Ints", null));
      Assert.Equal(new[] { when }, reopened.GetDateTimeTableValue("Main", "Dates", null));
      // Colours are compared by ToArgb because Color equality also compares the colour's name
      // state, not only its channels.
      Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), reopened.GetColor("Main", "Color", Color.Empty).ToArgb());
      // Clone copies only the columns, so the "Ann" row can only come from the file.
      Assert.Equal("Ann", reopened.GetDataTableValue("Main", "Table", table.Clone()).Rows[0]["Name"]);
      Assert.Equal(7, reopened.GetIntValue("/tmp/a sticker.gif", "Left", 0));
      // Name, Tags and Files start empty so that only loading can supply "n", "t" and "f", and
      // Ratio is preset to check that loading leaves it alone.
      Options options = new Options { Name = "", Tags = new string[0], Files = new List<string>(), Ratio = 0.5 };
      MMSettingsHolder.LoadProperites("Options", options, reopened);
      Assert.Equal(new object[] { "n", true, 3, "t", "f", 0.5 }, new object[] { options.Name, options.Enabled, options.Count, options.Tags[0], options.Files[0], options.Ratio });
    }

    [Fact]
    public void MissingOrUnreadableValuesGiveTheDefault()
    {
      MMSettingsHolder settings = new MMSettingsHolder(path);
      settings.SetStringValue("Main", "Text", "not a number");
      // "not a number" does not parse as an int, so the default of 5 comes back instead of an
      // exception.
      Assert.Equal(5, settings.GetIntValue("Main", "Text", 5));
      Assert.Equal(DateTime.MinValue, settings.GetDateTimeValue("Main", "Text", DateTime.MinValue));
      // LastException keeps the parse failure from the date read just before.
      Assert.IsType<FormatException>(settings.LastException);
      Assert.Equal("d", settings.GetStringValue("Main", "Other", "d"));
      // A successful lookup of a missing key clears LastException, so it only describes the latest
      // read.
      Assert.Null(settings.LastException);
      Assert.Null(settings.GetDataTableValue("Main", "Text", null));
      // A plain string cannot be read as a table or an object, and both calls give null even
      // though the object call passes 1.5 as its default.
      Assert.Null(settings.GetObjectValue("Main", "Text", 1.5));
    }

    [Fact]
    public void KeyPrefixAndDeleteKey()
    {
      MMSettingsHolder settings = new MMSettingsHolder(path);
      // With the prefix "App", section "Main" is stored as "App_Main", as the read further down
      // shows.
      settings.KeyPrefix = "App";
      settings.SetStringValue("Main", "Text", "prefixed");
      settings.KeyPrefix = "";
      settings.SetStringValue("Main", "Text", "plain");
      Assert.Equal("prefixed", settings.GetStringValue("App_Main", "Text", null));
      settings.KeyPrefix = "App";
      // DeleteKey applies the prefix too, so this removes only "App_Main" and leaves the plain
      // "Main" section in place.
      settings.DeleteKey("Main");
      settings.KeyPrefix = "";
      Assert.Null(settings.GetStringValue("App_Main", "Text", null));
      Assert.Equal("plain", settings.GetStringValue("Main", "Text", null));
      settings.DeleteKey("Main");
      Assert.Null(settings.GetStringValue("Main", "Text", null));
    }

    [Fact]
    public void APasswordIsStoredEncryptedAndAnEmptyOneRemoved()
    {
      MMSettingsHolder settings = new MMSettingsHolder(path);
      settings.SetPasswordValue("Login", "Password", "s3cret-word");
      // The raw file text must not contain the password in plain form.
      Assert.DoesNotContain("s3cret-word", File.ReadAllText(path));
      Assert.Equal("s3cret-word", new MMSettingsHolder(path).GetPasswordValue("Login", "Password", null));
      // An empty password removes the stored value, so the later read gives the null default.
      settings.SetPasswordValue("Login", "Password", "");
      Assert.Null(settings.GetPasswordValue("Login", "Password", null));
    }

    [Fact]
    public void AFileThatCannotBeWrittenMakesItReadOnly()
    {
      MMSettingsHolder settings = new MMSettingsHolder(path);
      Assert.True(settings.TestWrite("Main", "Test", "1"));
      // Deleting the folder makes the next write fail. The holder then reports false, switches to
      // ReadOnly and keeps the exception.
      Directory.Delete(Path.GetDirectoryName(path), true);
      Assert.False(settings.TestWrite("Main", "Test", "2"));
      Assert.True(settings.ReadOnly);
      Assert.NotNull(settings.LastException);
    }

    [Fact]
    public void AFileThatCannotBeCreatedOrReadThrows()
    {
      // A plain file at this path keeps any path below it from becoming a folder.
      string blocker = Path.Combine(Desk.Folder, Guid.NewGuid().ToString("N"));
      File.WriteAllText(blocker, "a file, not a folder");
      Exception e = Assert.Throws<Exception>(() => new MMSettingsHolder(Path.Combine(blocker, "sub", "settings.xml")));
      Assert.StartsWith("Cannot create settings file!", e.Message);
      // The blocker is an existing file that is not settings XML, so opening it fails with a
      // different message.
      e = Assert.Throws<Exception>(() => new MMSettingsHolder(blocker));
      Assert.StartsWith("Wrong settings file!", e.Message);
    }
  }
}
