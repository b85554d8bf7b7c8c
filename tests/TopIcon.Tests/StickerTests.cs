/*
 * Drives stickers the way a user would. Each test starts the main form, adds an image as a sticker
 * through command-line handling, and then acts on it with simulated mouse events, context menu
 * items and the controls hosted in that menu. Where an effect happens later, such as animation
 * frames, a started process or the opacity, the test pumps the message loop until the expected
 * state appears. The last test closes a sticker and adds the same image again to check that its
 * settings are stored under the image path and restored from there.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MilaVia.Classes;
using MilaVia.Dialogs;
using TelnoLix;
using Xunit;
using Sticker = TelnoLix.TelnoLix;

namespace TopIcon.Tests
{
  /// <summary>A sticker, TelnoLix, as the main form makes it and its menu drives it.</summary>
  public class StickerTests : DeskTests
  {
    /// <summary>
    /// Single throws unless exactly one sticker has this file, so each test uses its own image
    /// name.
    /// </summary>
    static Sticker Add(MainForm main, string file)
    {
      main.DoOnCmdLineArgs(new[] { file });
      return Desk.Stickers().Single(s => s.currenBitmapFileName == file);
    }

    [Fact]
    public void ShowsItsImageWithTheCornerColourTransparent()
    {
      Sticker sticker = Add(Desk.Start(), Desk.Image("s1.png", Color.Blue));
      // The corner pixel must be fully transparent, while a pixel inside keeps the image's blue.
      Assert.Equal(0, sticker.CurrentBitmap.GetPixel(0, 0).A);
      Assert.Equal(Color.Blue.ToArgb(), sticker.CurrentBitmap.GetPixel(40, 30).ToArgb());
    }

    [Theory]
    [InlineData("animated.gif")]
    [InlineData("zero-delay.gif")]
    public void AnAnimatedGifPlaysItsFrames(string gif)
    {
      Sticker sticker = Add(Desk.Start(), Desk.Data(gif));
      // The painted pixel must first show one frame's colour and then the other's, so the frames
      // have to advance, even for the GIF named for a zero delay.
      Assert.True(Desk.Pump(() => Painted(sticker, 3, 3) == Color.FromArgb(0, 64, 200)));
      Assert.True(Desk.Pump(() => Painted(sticker, 3, 3) == Color.FromArgb(220, 30, 30)));
    }

    /// <summary>The colour the sticker paints on screen at x, y.</summary>
    static Color Painted(Sticker sticker, int x, int y)
    {
      // DrawToBitmap renders the form as it paints, so this reads what the sticker shows rather
      // than its source bitmap.
      using (Bitmap b = new Bitmap(sticker.Width, sticker.Height))
      {
        sticker.DrawToBitmap(b, new Rectangle(Point.Empty, b.Size));
        return b.GetPixel(x, y);
      }
    }

    [Fact]
    public void TheLeftButtonDragsIt()
    {
      Sticker sticker = Add(Desk.Start(), Desk.Image("s2.png", Color.Blue));
      Point start = sticker.Location;
      // A right-button drag must leave the sticker in place.
      Desk.Mouse(sticker, "OnMouseDown", MouseButtons.Right, 5, 5);
      Desk.Mouse(sticker, "OnMouseMove", MouseButtons.Right, 25, 15);
      Assert.Equal(start, sticker.Location);
      // A left press at (5,5) and a move to (25,15) shift the sticker by (20,10). After the button
      // is released, a further move must not move it again.
      Desk.Mouse(sticker, "OnMouseDown", MouseButtons.Left, 5, 5);
      Desk.Mouse(sticker, "OnMouseMove", MouseButtons.Left, 25, 15);
      Desk.Mouse(sticker, "OnMouseUp", MouseButtons.Left, 25, 15);
      Desk.Mouse(sticker, "OnMouseMove", MouseButtons.None, 45, 35);
      Assert.Equal(new Point(start.X + 20, start.Y + 10), sticker.Location);
    }

    [Fact]
    public void ChangeShowsAnotherImage()
    {
      Sticker sticker = Add(Desk.Start(), Desk.Image("s3a.png", Color.Blue));
      string other = Desk.Image("s3b.png", Color.Green);
      // WhileModal clicks the menu item while the file dialog is open, and Choose picks the other
      // image. Multiselect must be false because only one image is taken.
      Desk.WhileModal(Desk.Item(sticker, "loadImageToolStripMenuItem").PerformClick, Desk.Choose(other));
      Assert.False(MMForm.OpenFileDialog.Multiselect);
      Assert.Equal(other, sticker.currenBitmapFileName);
      Assert.Equal(Color.Green.ToArgb(), sticker.CurrentBitmap.GetPixel(40, 30).ToArgb());
    }

    [Fact]
    public void RemoveClosesIt()
    {
      Sticker sticker = Add(Desk.Start(), Desk.Image("s4.png", Color.Blue));
      Desk.Item(sticker, "removeThisImageToolStripMenuItem").PerformClick();
      Assert.Empty(Desk.Stickers());
    }

    [Fact]
    public void DoubleClickStartsTheActionOrSaysWhyNot()
    {
      Sticker sticker = Add(Desk.Start(), Desk.Image("s5.png", Color.Blue));
      Action doubleClick = () => Desk.Mouse(sticker, "OnMouseDoubleClick", MouseButtons.Left, 5, 5);
      TextBox action = Desk.Hosted<TextBox>(sticker, "defaultActionToolStripMenuItem");
      // With no action defined, a double click opens a message box. The test checks its text and
      // closes it.
      Assert.Contains("Please use context menu to define double click action first", Desk.WhileModal(doubleClick, Desk.Close));

      action.Text = Path.Combine(Desk.Folder, "missing-program");
      string error = Desk.WhileModal(doubleClick, Desk.Close);
      // The message must start with this heading followed by '|' and must name the command that
      // failed.
      Assert.StartsWith("Unable to perform double click action|", error);
      Assert.Contains("Error executing '" + action.Text + "'", error);

      string script = Path.Combine(Desk.Folder, "action.sh"), marker = Path.Combine(Desk.Folder, "action.done");
      // This shell script creates the marker file. chmod makes it executable, so a double click
      // can run it directly.
      File.WriteAllText(script, "#!/bin/sh\ntouch '" + marker + "'\n");
      Process.Start("chmod", "+x " + script).WaitForExit();
      action.Text = script;
      doubleClick();
      // The process runs on its own, so the test pumps until the marker file appears.
      Assert.True(Desk.Pump(() => File.Exists(marker)));
    }

    [Fact]
    public void AlwaysOnTopToggles()
    {
      Sticker sticker = Add(Desk.Start(), Desk.Image("s6.png", Color.Blue));
      ToolStripMenuItem item = Desk.Item(sticker, "alwaysOnTopToolStripMenuItem");
      // One click turns TopMost off, which means a new sticker starts on top. Opening the menu
      // must then show the item unchecked.
      item.PerformClick();
      Assert.False(sticker.TopMost);
      sticker.ContextMenuStrip.Show(sticker, Point.Empty);
      Assert.False(item.Checked);
      sticker.ContextMenuStrip.Close();
      item.PerformClick();
      Assert.True(sticker.TopMost);
    }

    [Fact]
    public void TheTrackBarSetsTheOpacityAndActivationRestoresIt()
    {
      Sticker sticker = Add(Desk.Start(), Desk.Image("s7.png", Color.Blue));
      // The test waits until the opacity has reached 0.5 before using the track bar.
      Assert.True(Desk.Pump(() => sticker.Opacity >= 0.5));
      // The track bar value works as a percentage: 80 gives an opacity of 0.8.
      Desk.Hosted<TrackBar>(sticker, "opacityToolStripMenuItem").Value = 80;
      Assert.Equal(0.8, sticker.Opacity, 2);
      sticker.Opacity = 0.2;
      // OnActivated is protected, so reflection raises it. Activation must restore the track bar's
      // 0.8 after the opacity was changed to 0.2.
      typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sticker, new object[] { EventArgs.Empty });
      Assert.Equal(0.8, sticker.Opacity, 2);
    }

    [Fact]
    public void ItsSettingsComeBackWithItsImage()
    {
      MainForm main = Desk.Start();
      string image = Desk.Image("s8.png", Color.Blue);
      Sticker sticker = Add(main, image);
      sticker.Location = new Point(30, 40);
      sticker.TopMost = false;
      Desk.Hosted<TrackBar>(sticker, "opacityToolStripMenuItem").Value = 70;
      Desk.Hosted<TextBox>(sticker, "defaultActionToolStripMenuItem").Text = "notepad.exe";
      // Removing the sticker closes it. Adding the same image again must bring back its location,
      // topmost state, opacity and action.
      Desk.Item(sticker, "removeThisImageToolStripMenuItem").PerformClick();

      sticker = Add(main, image);
      Assert.Equal(new Point(30, 40), sticker.Location);
      Assert.False(sticker.TopMost);
      Assert.Equal(70, Desk.Hosted<TrackBar>(sticker, "opacityToolStripMenuItem").Value);
      Assert.Equal("notepad.exe", Desk.Hosted<TextBox>(sticker, "defaultActionToolStripMenuItem").Text);
      // The settings are kept in a section named by the image path, and the "Opacity" key holds
      // the track bar value.
      Assert.Equal(70, MMApplication.GetSettings().GetIntValue(image, "Opacity", 0));
    }
  }
}
