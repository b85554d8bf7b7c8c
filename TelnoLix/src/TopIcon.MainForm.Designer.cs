namespace TelnoLix {
    partial class MainForm {
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// Disposes resources used by the form.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
                // Mono leaves a NotifyIcon out of the container it is given: the tray icon goes here.
                notifyIcon.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.Windows.Forms.ToolStripMenuItem removeAllStickersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem minimizeRestoreToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem loadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem showInTaskBarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lockedToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip notifyContextMenuStrip;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        
      
        
        #region Windows Forms Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.notifyContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.loadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.minimizeRestoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeAllStickersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.lockedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showInTaskBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // clientPanel
            // 
            this.clientPanel.BackColor = System.Drawing.Color.White;
            this.clientPanel.Size = new System.Drawing.Size(401, 273);
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipText = "Right click to open context menu";
            this.notifyIcon.BalloonTipTitle = "TopIcon";
            this.notifyIcon.ContextMenuStrip = this.notifyContextMenuStrip;
            this.notifyIcon.Icon = global::TelnoLix.Resources.Resources.TopIcon;
            this.notifyIcon.Text = "Top Icon";
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.NotifyIconDoubleClick);
            // 
            // notifyContextMenuStrip
            // 
            this.notifyContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadToolStripMenuItem,
            this.minimizeRestoreToolStripMenuItem,
            this.removeAllStickersToolStripMenuItem,
            this.toolStripMenuItem2,
            this.lockedToolStripMenuItem,
            this.showInTaskBarToolStripMenuItem,
            this.toolStripMenuItem1,
            this.aboutToolStripMenuItem,
            this.closeToolStripMenuItem});
            this.notifyContextMenuStrip.Name = "notifyContextMenuStrip";
            this.notifyContextMenuStrip.Size = new System.Drawing.Size(167, 170);
            this.notifyContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.NotifyContextMenuStripOpening);
            // 
            // loadToolStripMenuItem
            // 
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.loadToolStripMenuItem.Text = "Add...";
            this.loadToolStripMenuItem.ToolTipText = "Use this option to put image or GIF animation as a new top most free style icon";
            this.loadToolStripMenuItem.Click += new System.EventHandler(this.LoadToolStripMenuItemClick);
            // 
            // minimizeRestoreToolStripMenuItem
            // 
            this.minimizeRestoreToolStripMenuItem.Name = "minimizeRestoreToolStripMenuItem";
            this.minimizeRestoreToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.minimizeRestoreToolStripMenuItem.Text = "Minimize/Restore";
            this.minimizeRestoreToolStripMenuItem.Click += new System.EventHandler(this.MinimizeRestoreToolStripMenuItemClick);
            // 
            // removeAllStickersToolStripMenuItem
            // 
            this.removeAllStickersToolStripMenuItem.Name = "removeAllStickersToolStripMenuItem";
            this.removeAllStickersToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.removeAllStickersToolStripMenuItem.Text = "Remove all";
            this.removeAllStickersToolStripMenuItem.ToolTipText = "Removes all items from the desktop";
            this.removeAllStickersToolStripMenuItem.Click += new System.EventHandler(this.RemoveAllStickersToolStripMenuItemClick);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(163, 6);
            // 
            // lockedToolStripMenuItem
            // 
            this.lockedToolStripMenuItem.Name = "lockedToolStripMenuItem";
            this.lockedToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.lockedToolStripMenuItem.Text = "Locked";
            this.lockedToolStripMenuItem.ToolTipText = "Indicates whenever items can be modified (protection from unwanted changes)";
            this.lockedToolStripMenuItem.Click += new System.EventHandler(this.LockedToolStripMenuItemClick);
            // 
            // showInTaskBarToolStripMenuItem
            // 
            this.showInTaskBarToolStripMenuItem.Name = "showInTaskBarToolStripMenuItem";
            this.showInTaskBarToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.showInTaskBarToolStripMenuItem.Text = "Show in taskbar";
            this.showInTaskBarToolStripMenuItem.ToolTipText = "Indicates whenever the TopIcon application should be display in the Windows taskb" +
                "ar";
            this.showInTaskBarToolStripMenuItem.Click += new System.EventHandler(this.ShowInTaskBarToolStripMenuItemClick);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(163, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.aboutToolStripMenuItem.Text = "About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItemClick);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.CloseToolStripMenuItemClick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(401, 273);
            this.Controls.Add(this.clientPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = global::TelnoLix.Resources.Resources.TopIcon;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Opacity = 0D;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TopIcon";
            this.TransparencyKey = System.Drawing.Color.White;
            this.Controls.SetChildIndex(this.clientPanel, 0);
            this.notifyContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
