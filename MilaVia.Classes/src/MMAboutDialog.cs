/*
 * A modal about box: the caption as its title, the program's version, an optional logo, the
 * contact address and the usage agreement, closed with OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MilaVia.Dialogs
{
  public class MMAboutDialog : Form
  {
    public MMAboutDialog(string email, Image logo, string caption, string agreement)
    {
      Text = caption;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      ClientSize = new Size(400, 260);

      Label info = new Label();
      info.Text = caption + "\nVersion " + Application.ProductVersion + "\nContact: " + email;
      info.AutoSize = true;
      // With a logo the text starts at x 76, right of the picture box, which spans 12 to 64 (12 +
      // 52) and leaves a 12-pixel gap. Without a logo the text starts at 12.
      info.Location = new Point(logo != null ? 76 : 12, 12);
      Controls.Add(info);

      if (logo != null)
      {
        PictureBox picture = new PictureBox();
        picture.Image = logo;
        picture.SizeMode = PictureBoxSizeMode.Zoom;
        picture.SetBounds(12, 12, 52, 52);
        Controls.Add(picture);
      }

      TextBox agreementBox = new TextBox();
      agreementBox.Multiline = true;
      agreementBox.ReadOnly = true;
      agreementBox.ScrollBars = ScrollBars.Vertical;
      agreementBox.Text = agreement;
      agreementBox.SetBounds(12, 72, 376, 140);
      Controls.Add(agreementBox);

      Button ok = new Button();
      ok.Text = "OK";
      ok.DialogResult = DialogResult.OK;
      // The button's right edge, 313 + 75 = 388, lines up with the agreement box's, 12 + 376 =
      // 388.
      ok.SetBounds(313, 224, 75, 25);
      Controls.Add(ok);
      AcceptButton = ok;
      ActiveControl = ok;
      // OK is both the accept and the cancel button, so Enter and Escape each close the dialog
      // with DialogResult.OK.
      CancelButton = ok;
    }

    public static void ShowAbout(IWin32Window owner, string email, Image logo, string caption, string agreement, FormStartPosition position)
    {
      // A form shown with ShowDialog is not disposed on closing, so the using block disposes it
      // after the modal loop returns.
      using (MMAboutDialog dialog = new MMAboutDialog(email, logo, caption, agreement))
      {
        dialog.StartPosition = position;
        dialog.ShowDialog(owner);
      }
    }
  }
}
