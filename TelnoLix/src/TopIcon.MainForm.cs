/*
 * Keeps a set of image windows (TelnoLix forms) on the desktop, driven from a tray icon menu.
 * OnLoad reads the Locked and ShowInTaskBar flags and reopens windows from the stored keys "Icon0"
 * up to "NumberOfIcons"; OnClosing writes the flags and the current list back under the same keys.
 * New windows come from the Add dialog or from command-line paths, and both go through
 * AddNewSticker. The menu handlers hide or show every open form together, or save and close every
 * TelnoLix window.
 */
using MilaVia.Dialogs;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MilaVia.Classes;
using TelnoLix.Resources;
using System.IO;
using System.Text;

namespace TelnoLix {
    public partial class MainForm : MMForm {
        /// <summary>
        /// Used as the ref path for the open dialog and as the scratch variable holding each path
        /// that RestoreAllForms reads.
        /// </summary>
        private string currenBitmapFileName = "";
      
        public MainForm () {
            InitializeComponent();
        }
        void AboutToolStripMenuItemClick (object sender, EventArgs e) {
            StringBuilder lAgreement = new StringBuilder("Usage agreement:");
            lAgreement.AppendLine();
            lAgreement.AppendLine(
                "This application is provided as FREEWARE for private"
                + " and non-commercial use. FREE for educational use"
                + " and for use in charity or humanitarian organisations.");
            MMAboutDialog.ShowAbout(null, "contact@stickers.example", null, Text,
                                        lAgreement.ToString(),
                                        FormStartPosition.CenterScreen);
        }

        void CloseToolStripMenuItemClick (object sender, EventArgs e) {
            Close();
        }
        
        /// <summary>
        /// The flag has no separate field: it lives in the menu item's check mark, set in OnLoad
        /// and saved in OnClosing.
        /// </summary>
        public bool Locked {
            get { return (lockedToolStripMenuItem.Checked);}
            set { lockedToolStripMenuItem.Checked = value;}
        }
        
        /// <summary>
        /// Each argument is treated as an image path. A null or empty array adds nothing.
        /// </summary>
        public override void DoOnCmdLineArgs(string[] args)
        {
            if(  (null != args) && (args.Length > 0) )
            {
                AddNewStickers (args);
            }
        }
        
        /// <summary>
        /// Missing files and paths already shown by an open TelnoLix window are skipped, so adding
        /// one path twice gives one window. A window is shown only when its CurrentBitmap is not
        /// null, and its stored settings are loaded after Show.
        /// </summary>
        private void AddNewSticker(string filename)
        {
             if (File.Exists(filename) == false)
             	return;
             
             if (this.FindByImageName(filename) == false)
             {
                TelnoLix sticker = new TelnoLix(this, filename);
                if (sticker.CurrentBitmap != null)
                {
                    sticker.Show ();
                    sticker.LoadCurrentBitmapSettings ();
                }
            }           
        }
        
        private void AddNewStickers(string[] filenames)
        {
            foreach(var s in filenames)
            {
                AddNewSticker (s);
            }
        }
        
        /// <summary>
        /// The -1 default means NumberOfIcons was never stored, so a single window with no file is
        /// opened. A stored 0 opens nothing. Example: a count of 3 with Icon1's file deleted opens
        /// Icon0 and Icon2.
        /// </summary>
        private void RestoreAllForms()
        {
            int k = GetIntValue("NumberOfIcons", -1);
            
            if( k == -1)
            {
               TelnoLix anIcon = new TelnoLix(this, null);
               anIcon.Show ();
               return;
            }
            
            for (int j = 0; j < k; j++ )
            {
                currenBitmapFileName = GetStringValue("Icon"+j.ToString (), null);
                if (File.Exists (currenBitmapFileName))
                {
                    AddNewSticker(currenBitmapFileName);
                }
            }
        }
        
        /// <summary>
        /// String == compares ordinally and is case-sensitive, so "C:\a.png" and "c:\a.png" count
        /// as different images.
        /// </summary>
        private bool FindByImageName(string imageName)
        {
            foreach (Form aForm in Application.OpenForms)
            {
                if (aForm is TelnoLix)
                {
                    var ti = aForm as TelnoLix;
                    if (ti.currenBitmapFileName == imageName) 
                        return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Keys stay consecutive from Icon0 because count advances only for windows with a file
        /// name, while every window still saves its settings. Example: three windows with the
        /// middle one unnamed store Icon0 and Icon1, with NumberOfIcons 2.
        /// </summary>
        private void StoreAllForms ()
        {
            int count = 0;
            foreach (Form aForm in Application.OpenForms)
            {
                if (aForm is TelnoLix)
                {
                    var ti = aForm as TelnoLix;
                    if (ti.currenBitmapFileName != null)
                    {
                         SetStringValue("Icon"+count.ToString (), 
                                              ti.currenBitmapFileName);
                        count ++; 
                    }
                    
                    ti.SaveCurrentBitmapSettings ();
                }
            }
            SetIntValue("NumberOfIcons", count);
        }
        
        [EditorBrowsable]
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
            Locked = GetBoolValue("Locked", false);
            ShowInTaskbar = GetBoolValue("ShowInTaskBar", false);
            // The flags are applied before the windows are restored.
            RestoreAllForms ();
        }
        [EditorBrowsable]
        protected override void OnClosing(CancelEventArgs e)
        {
            SetBoolValue("Locked", Locked);
            SetBoolValue("ShowInTaskBar", ShowInTaskbar);
            // This runs before base.OnClosing, while the TelnoLix windows are still listed in
            // OpenForms.
            StoreAllForms ();
            base.OnClosing (e);
        }
        
        void NotifyContextMenuStripOpening(object sender, CancelEventArgs e)
        {
            showInTaskBarToolStripMenuItem.Checked = ShowInTaskbar;
            if (WindowState == FormWindowState.Minimized)
            {
                minimizeRestoreToolStripMenuItem.Text = "Restore all";
            }
            else
            {
                minimizeRestoreToolStripMenuItem.Text = "Hide all";
            }
            // A count above 1 means some form besides this one is open.
            minimizeRestoreToolStripMenuItem.Enabled = 
                Application.OpenForms.Count > 1;
            removeAllStickersToolStripMenuItem.Enabled = 
                Application.OpenForms.Count > 1;
        }
        
        void ShowInTaskBarToolStripMenuItemClick(object sender, EventArgs e)
        {    
            ShowInTaskbar = !ShowInTaskbar;
        }
        void LockedToolStripMenuItemClick(object sender, EventArgs e)
        {
            Locked = !Locked;
        }
        void LoadToolStripMenuItemClick(object sender, EventArgs e)
        {
            MMImageFormats imageFormat = new MMImageFormats();
            // Multiselect lets FileNames carry every selected path into AddNewStickers.
            OpenFileDialog.Multiselect = true;
            if (LocateFileNameForOpen(ref currenBitmapFileName, imageFormat))
            {
                AddNewStickers(OpenFileDialog.FileNames);
            }
        }
        void NotifyIconDoubleClick(object sender, EventArgs e)
        {
            MinimizeRestoreToolStripMenuItemClick(sender, e);
        }
        
        /// <summary>
        /// Every open form is hidden or shown together, this one included. The tray icon stays, so
        /// a double-click on it can bring them back.
        /// </summary>
        void MinimizeRestoreToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Minimized;
                foreach (Form aForm in Application.OpenForms)
                {
                    aForm.Visible = false;
                }
            }
            else
            {
                WindowState = FormWindowState.Normal;
                foreach (Form aForm in Application.OpenForms)
                {
                    aForm.Visible = true;
                }
            }
        }
        
        void RemoveAllStickersToolStripMenuItemClick(object sender, EventArgs e)
        {
            // The index advances only past forms that are not TelnoLix. This relies on Close
            // removing the window from OpenForms, so the next form slides into the same index.
            int index = 0;
            while(index < Application.OpenForms.Count)
            {
                if (Application.OpenForms [index] is TelnoLix)
                {
                    TelnoLix ti = Application.OpenForms [index] as TelnoLix;
                    ti.SaveCurrentBitmapSettings ();
                    ti.Close ();
                }
                else
                {
                    index ++;
                }
            }
        }
    }
}
