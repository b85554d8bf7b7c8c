using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TelnoLix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TopIcon.Tests
{
  /// <summary>
  /// Runs the program's forms in the test process: the settings live in a folder of their own,
  /// the message queue is pumped by hand, and modal boxes are answered from a timer.
  /// </summary>
  static class Desk
  {
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "topicon-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// What the forms threw while messages were pumped. Mono may still deliver a message to a form
    /// that was closed just before; that ObjectDisposedException is no fault of the program.
    /// </summary>
    public static readonly System.Collections.Generic.List<Exception> Errors = new System.Collections.Generic.List<Exception>();

    static Desk()
    {
      Application.ThreadException += (sender, e) =>
      {
        if (!(e.Exception is ObjectDisposedException))
          Errors.Add(e.Exception);
      };
      Directory.CreateDirectory(Folder);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
    }

    /// <summary>A PNG with a white corner and a coloured block in the middle.</summary>
    public static string Image(string name, Color color)
    {
      string path = Path.Combine(Folder, name);
      using (Bitmap b = new Bitmap(80, 60))
      using (Graphics g = Graphics.FromImage(b))
      {
        g.Clear(Color.White);
        g.FillRectangle(new SolidBrush(color), 20, 20, 40, 20);
        b.Save(path, ImageFormat.Png);
      }
      return path;
    }

    public static string Data(string name)
    {
      string path = Path.Combine(Folder, Guid.NewGuid().ToString("N") + name);
      File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name), path);
      return path;
    }

    /// <summary>A main form as the program starts it, with no stickers from earlier tests.</summary>
    public static MainForm Start(bool fresh = true)
    {
      CloseAll();
      Errors.Clear();
      if (fresh)
      {
        MilaVia.Classes.IMMSettingsHolder settings = MilaVia.Classes.MMApplication.GetSettings();
        settings.SetIntValue("MainForm", "NumberOfIcons", 0);
        settings.SetBoolValue("MainForm", "Locked", false);
        settings.SetBoolValue("MainForm", "ShowInTaskBar", false);
      }
      MainForm main = new MainForm();
      main.Show();
      Pump(() => false, 100);
      return main;
    }

    public static TelnoLix.TelnoLix[] Stickers()
    {
      return Application.OpenForms.OfType<TelnoLix.TelnoLix>().ToArray();
    }

    public static void CloseAll()
    {
      foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToArray())
        f.Close();
      Pump(() => false, 50);
    }

    public static bool Pump(Func<bool> until, int milliseconds = 5000)
    {
      DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
      while (!until() && DateTime.Now < end)
      {
        Application.DoEvents();
        Thread.Sleep(10);
      }
      return until();
    }

    /// <summary>
    /// Runs open; the first modal form it shows is handed to answer. Returns its title and texts,
    /// with the text of a message box, which Mono keeps in a field.
    /// </summary>
    public static string WhileModal(Action open, Action<Form> answer)
    {
      string seen = null;
      System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
      timer.Interval = 200;
      timer.Tick += delegate
      {
        Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
        if (modal == null)
          return;
        timer.Stop();
        seen = modal.Text + "|" + string.Join("|", AllText(modal)) + "|" + string.Join("|", modal.GetType()
          .GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
          .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(modal)));
        answer(modal);
      };
      timer.Start();
      open();
      timer.Dispose();
      return seen;
    }

    static string[] AllText(Control c)
    {
      return c.Controls.Cast<Control>().SelectMany(k => new[] { k.Text }.Concat(AllText(k))).ToArray();
    }

    public static void Close(Form modal)
    {
      modal.DialogResult = DialogResult.Cancel;
    }

    /// <summary>Answers an open-file dialog with the given file names.</summary>
    public static Action<Form> Choose(params string[] files)
    {
      return dialog =>
      {
        dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = string.Join(" ", files.Select(f => "\"" + f + "\""));
        dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
      };
    }

    /// <summary>Raises a control's mouse event as Windows Forms does for a real mouse.</summary>
    public static void Mouse(Control c, string method, MouseButtons button, int x, int y)
    {
      typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
    }

    /// <summary>A menu item of the tray menu (from the main form) or of a sticker's menu.</summary>
    public static ToolStripMenuItem Item(Form form, string name)
    {
      ToolStrip menu = form.ContextMenuStrip ?? (ToolStrip)form.GetType()
        .GetField("notifyContextMenuStrip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
      return (ToolStripMenuItem)menu.Items.Find(name, true).Single();
    }

    /// <summary>The control a sticker's menu item hosts: the action text box or the opacity track bar.</summary>
    public static T Hosted<T>(Form sticker, string item) where T : Control
    {
      return (T)((ToolStripControlHost)Item(sticker, item).DropDownItems[0]).Control;
    }
  }

  /// <summary>Tests of the program's forms: each ends with every form closed and nothing thrown.</summary>
  public abstract class DeskTests : IDisposable
  {
    public void Dispose()
    {
      Desk.CloseAll();
      Assert.Empty(Desk.Errors);
    }
  }
}
