/*
 * The base form of the framework's programs. It owns a client panel that a derived form lays out,
 * keeps its own settings in MMApplication.GetSettings() under the form's Name, raises
 * updateControlsHandler when it is activated, and shares one open-file dialog between all forms.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MilaVia.Classes;
using MilaVia.Types;

namespace MilaVia.Dialogs
{
  public class MMForm : Form
  {
    public static OpenFileDialog OpenFileDialog = new OpenFileDialog();

    protected Panel clientPanel = new Panel();

    public event EventHandler updateControlsHandler;

    private bool loaded;

    protected override void OnLoad(EventArgs e)
    {
      loaded = true;
      base.OnLoad(e);
    }

    protected override void OnCreateControl()
    {
      // A form loads once. Mono runs OnLoad again whenever it recreates the handle, as setting
      // ShowInTaskbar does, and meanwhile drops the form from Application.OpenForms: there only
      // Form.OnLoad runs again, which lists the form anew.
      if (!loaded)
        base.OnCreateControl();
      else
      {
        foreach (Form form in Application.OpenForms)
          if (form == this)
            return;
        base.OnLoad(EventArgs.Empty);
      }
    }

    protected override void OnActivated(EventArgs e)
    {
      base.OnActivated(e);
      if (updateControlsHandler != null)
        updateControlsHandler(this, e);
    }

    public virtual void DoOnCmdLineArgs(string[] args)
    {
    }

    public int GetIntValue(string caption, int defaultValue)
    {
      return MMApplication.GetSettings().GetIntValue(Name, caption, defaultValue);
    }

    public void SetIntValue(string caption, int value)
    {
      MMApplication.GetSettings().SetIntValue(Name, caption, value);
    }

    public string GetStringValue(string caption, string defaultValue)
    {
      return MMApplication.GetSettings().GetStringValue(Name, caption, defaultValue);
    }

    public void SetStringValue(string caption, string value)
    {
      MMApplication.GetSettings().SetStringValue(Name, caption, value);
    }

    public bool GetBoolValue(string caption, bool defaultValue)
    {
      return MMApplication.GetSettings().GetBoolValue(Name, caption, defaultValue);
    }

    public void SetBoolValue(string caption, bool value)
    {
      MMApplication.GetSettings().SetBoolValue(Name, caption, value);
    }

    /// <summary>
    /// Shows the shared dialog filtered to the formats that can be opened, in the folder of
    /// fileName where there is one. On OK fileName becomes the chosen file.
    /// </summary>
    public static bool LocateFileNameForOpen(ref string fileName, MMFileFormats formats)
    {
      OpenFileDialog.Filter = formats.GetFileDialogFilter(MMFileOperationSupported.operation_Open);
      if (!string.IsNullOrEmpty(fileName) && Directory.Exists(Path.GetDirectoryName(fileName)))
        OpenFileDialog.InitialDirectory = Path.GetDirectoryName(fileName);
      if (OpenFileDialog.ShowDialog() != DialogResult.OK)
        return false;
      fileName = OpenFileDialog.FileName;
      return true;
    }
  }
}
