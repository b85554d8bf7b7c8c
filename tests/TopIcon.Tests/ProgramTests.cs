/*
 * Drives MainForm through its tray menu and its stickers' menus. Every test inherits DeskTests'
 * check that all forms close and nothing is thrown. Command-line files, the Add dialog and a
 * second program start each turn image files into stickers. Close saves the stickers and the
 * locked and taskbar flags to the settings, and a later start that keeps the settings reads them
 * back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MilaVia.Classes;
using MilaVia.Dialogs;
using TelnoLix;
using Xunit;
using Sticker = TelnoLix.TelnoLix;

namespace TopIcon.Tests
{
  /// <summary>The tray program: MainForm and its menu, as Program.Main joins them.</summary>
  public class ProgramTests : DeskTests
  {
    [Fact]
    public void CommandLineFilesBecomeStickersOnce()
    {
      MainForm main = Desk.Start();
      string image = Desk.Image("p1.png", Color.Blue);
      // The same image twice plus a missing file yield just one sticker, for the existing image.
      main.DoOnCmdLineArgs(new[] { image, image, Path.Combine(Desk.Folder, "missing.png") });
      Assert.Equal(new[] { image }, Desk.Stickers().Select(s => s.currenBitmapFileName));
    }

    [Fact]
    public void CloseStoresStickersAndFlagsForTheNextStart()
    {
      MainForm main = Desk.Start();
      string first = Desk.Image("p9a.png", Color.Blue), second = Desk.Image("p9b.png", Color.Green);
      main.DoOnCmdLineArgs(new[] { first, second });
      Desk.Item(main, "lockedToolStripMenuItem").PerformClick();
      Desk.Item(main, "showInTaskBarToolStripMenuItem").PerformClick();
      // Locked and taskbar are switched on before Close, so the next start must bring both back.
      Desk.Item(main, "closeToolStripMenuItem").PerformClick();
      Assert.Equal(2, MMApplication.GetSettings().GetIntValue("MainForm", "NumberOfIcons", -1));

      // Start(false) keeps the saved settings instead of zeroing them.
      main = Desk.Start(false);
      Assert.Equal(new[] { first, second }, Desk.Stickers().Select(s => s.currenBitmapFileName).OrderBy(f => f));
      Assert.True(main.Locked);
      Assert.True(main.ShowInTaskbar);
    }

    [Fact]
    public void SecondStartHandsItsFilesToTheRunningProgramAndCloseEndsIt()
    {
      Desk.CloseAll();
      MMApplication.GetSettings().SetIntValue("MainForm", "NumberOfIcons", 0);
      // A port of 0 makes the first start find no running instance and open its own listener.
      MMApplication.GetSettings().SetIntValue("TopIconTest", "Port", 0);
      Thread first = new Thread(() => MMApplication.RunOneInstanceApplication("TopIconTest", typeof(MainForm), typeof(MainForm).Assembly, new string[0]));
      // The first instance runs its own message loop on a separate STA thread.
      first.SetApartmentState(ApartmentState.STA);
      first.Start();
      // The port written to the settings shows that the listener is open.
      Assert.True(Desk.Pump(() => MMApplication.GetSettings().GetIntValue("TopIconTest", "Port", 0) > 0));
      string image = Desk.Image("p2.png", Color.Blue);

      // This second start reads that port, reaches the first instance, sends the image path and
      // returns without running a loop.
      MMApplication.RunOneInstanceApplication("TopIconTest", typeof(MainForm), typeof(MainForm).Assembly, new[] { image });

      // The path reaches the main form on the first instance's thread, and Pump waits until a
      // sticker shows it.
      Assert.True(Desk.Pump(() => Desk.Stickers().Any(s => s.currenBitmapFileName == image)));
      Sticker sticker = Desk.Stickers().Single(s => s.currenBitmapFileName == image);
      ToolStripItem actionHost = Desk.Item(sticker, "defaultActionToolStripMenuItem").DropDownItems[0];
      Form running = Application.OpenForms.OfType<MainForm>().Single();
      // Close is clicked through Invoke, on the thread that owns the main form.
      running.Invoke(new Action(Desk.Item(running, "closeToolStripMenuItem").PerformClick));
      // Close ends the first instance's loop, so its thread must finish within 5 seconds.
      Assert.True(first.Join(5000));
      // Close leaves no sticker, nor the host of its action box, to finalizers that run after Windows Forms has ended.
      Assert.True(sticker.IsDisposed);
      Assert.True(actionHost.IsDisposed);
    }

    [Fact]
    public void AddTurnsTheChosenImagesIntoStickers()
    {
      MainForm main = Desk.Start();
      string first = Desk.Image("p3a.png", Color.Blue), second = Desk.Image("p3b.png", Color.Green);
      ToolStripMenuItem add = Desk.Item(main, "loadToolStripMenuItem");
      // Cancelling adds nothing, but the shared dialog keeps the image formats' Open filter.
      Desk.WhileModal(add.PerformClick, Desk.Close);
      Assert.Empty(Desk.Stickers());
      Assert.Equal(new MMImageFormats().GetFileDialogFilter(MilaVia.Types.MMFileOperationSupported.operation_Open), MMForm.OpenFileDialog.Filter);

      // Choosing two files makes one sticker for each.
      Desk.WhileModal(add.PerformClick, Desk.Choose(first, second));
      Assert.Equal(new[] { first, second }, Desk.Stickers().Select(s => s.currenBitmapFileName).OrderBy(f => f));
    }

    [Fact]
    public void HideAllAndRestoreAll()
    {
      MainForm main = Desk.Start();
      main.DoOnCmdLineArgs(new[] { Desk.Image("p4.png", Color.Blue) });
      ToolStripMenuItem item = Desk.Item(main, "minimizeRestoreToolStripMenuItem");
      // The first click hides every sticker and minimizes the main form, and the second click
      // shows the stickers again.
      item.PerformClick();
      Assert.False(Desk.Stickers().Single().Visible);
      Assert.Equal(FormWindowState.Minimized, main.WindowState);
      item.PerformClick();
      Assert.True(Desk.Stickers().Single().Visible);
    }

    [Fact]
    public void RemoveAllClosesEveryStickerAndSavesIt()
    {
      MainForm main = Desk.Start();
      string first = Desk.Image("p5a.png", Color.Blue);
      main.DoOnCmdLineArgs(new[] { first, Desk.Image("p5b.png", Color.Green) });
      // A sticker is moved first, so the test can check that Remove all saves each position, keyed
      // by the file path.
      Desk.Stickers().Single(s => s.currenBitmapFileName == first).Left = 123;
      Desk.Item(main, "removeAllStickersToolStripMenuItem").PerformClick();
      Assert.Empty(Desk.Stickers());
      Assert.Equal(123, MMApplication.GetSettings().GetIntValue(first, "Left", 0));
    }

    [Fact]
    public void LockedStopsDraggingTheMenuAndTheEmptyActionMessage()
    {
      MainForm main = Desk.Start();
      main.DoOnCmdLineArgs(new[] { Desk.Image("p6.png", Color.Blue) });
      Sticker sticker = Desk.Stickers().Single();
      Desk.Item(main, "lockedToolStripMenuItem").PerformClick();
      Assert.True(sticker.IsLocked);

      int left = sticker.Left;
      Desk.Mouse(sticker, "OnMouseDown", MouseButtons.Left, 5, 5);
      Desk.Mouse(sticker, "OnMouseMove", MouseButtons.Left, 25, 5);
      // A 20-pixel drag with the left button leaves the locked sticker where it was.
      Assert.Equal(left, sticker.Left);
      sticker.ContextMenuStrip.Show(sticker, Point.Empty);
      // A locked sticker's menu does not open.
      Assert.False(sticker.ContextMenuStrip.Visible);
      // A double click on a locked sticker opens no modal box, so WhileModal returns null.
      Assert.Null(Desk.WhileModal(() => Desk.Mouse(sticker, "OnMouseDoubleClick", MouseButtons.Left, 5, 5), Desk.Close));
    }

    [Fact]
    public void ShowInTaskbarToggles()
    {
      MainForm main = Desk.Start();
      Desk.Item(main, "showInTaskBarToolStripMenuItem").PerformClick();
      Assert.True(main.ShowInTaskbar);
      Desk.Item(main, "showInTaskBarToolStripMenuItem").PerformClick();
      Assert.False(main.ShowInTaskbar);
    }

    [Fact]
    public void AboutShowsTheContactAndTheAgreement()
    {
      MainForm main = Desk.Start();
      // The about box's title leads the returned text, followed by its control texts, which must
      // include the contact address and the agreement.
      string about = Desk.WhileModal(Desk.Item(main, "aboutToolStripMenuItem").PerformClick, Desk.Close);
      Assert.StartsWith("TopIcon|", about);
      Assert.Contains("contact@stickers.example", about);
      Assert.Contains("Usage agreement:", about);
    }
  }
}
