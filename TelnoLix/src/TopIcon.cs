/*
 * Shows an image as a small topmost tool window whose red background is keyed out; the window can
 * be dragged with the left mouse button and starts a configured program, document or address on
 * double click. Each window stores its position, topmost flag, opacity and action in the
 * application settings under the image file name. It saves them on close and before switching
 * images, and reads them back when an image is shown. Start-up order matters: OnLoad picks an
 * image while the window stays almost invisible, OnShown starts a one-shot timer, and that timer's
 * tick sets the loaded flag that turns on painting, opacity updates, fades and GIF playback.
 * Program hands start-up to MMApplication with MainForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;

using MilaVia.Classes;

using MilaVia.Dialogs;

using Microsoft.Win32;

namespace TelnoLix
{
	public class TelnoLix : MMForm
	{
		#region private fields
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TrackBar trackBar;
		private System.Windows.Forms.ToolStripControlHost trackBarHost;
		private System.Windows.Forms.TextBox action;
		private System.Windows.Forms.ToolStripControlHost actionHost;
		private readonly MainForm parentForm;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.ToolStripMenuItem removeThisImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem defaultActionToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem opacityToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.Timer loadTimer;
		private System.Windows.Forms.Timer animateTimer;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem loadImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem alwaysOnTopToolStripMenuItem;
		/// <summary>
		/// True between a left-button press and release. While it is set, mouse moves drag the
		/// window.
		/// </summary>
		private bool bMouseDown;
		/// <summary>
		/// Client coordinates where the left button went down. Dragging keeps that grab point under
		/// the cursor.
		/// </summary>
		private int x0 = 0, y0 = 0;
		/// <summary>
		/// Stays false until the first load timer tick. Until then, painting, opacity changes and
		/// the fade and settings steps in the CurrentBitmap setter are skipped.
		/// </summary>
		private bool loaded = false;
		private Bitmap currentGifFrameImage = null;
		/// <summary>
		/// -1 means no frame has been shown since animation last started or stopped.
		/// </summary>
		private int currentGifFrameIndex = -1;
		private FrameDimension currentGifFrameDimension = null;
		private int currentGifFrameCount = -1;
		/// <summary>
		/// Raw delay bytes read from property 0x5100, four bytes per frame. Each value times 10
		/// gives a timer interval in milliseconds.
		/// </summary>
		private byte[] currentGifTimes;
		#endregion
		
		#region public properties
		public MainForm ParentForm
		{
			get { return this.parentForm; }
		}
		
		public bool IsLocked
		{
			// A window without a parent form is never locked.
			get { return ParentForm != null && ParentForm.Locked; }
		}
		#endregion
		
		#region FormConstructors
		protected TelnoLix()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		public TelnoLix(MainForm parentForm)
		{
			this.parentForm = parentForm;
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			// The hosted menu controls are built only at run time, so the designer does not create
			// them.
			if(!DesignMode)	{
				#region tranparency trackbar init
				trackBar = new TrackBar();
				// The slider runs from 5 to 100 and maps to Opacity by dividing by 100. The
				// minimum therefore keeps the icon at least 5% visible.
				trackBar.Minimum = 5;
				trackBar.Maximum = 100;
				trackBar.Value = 50;
				trackBar.ValueChanged += new EventHandler(UpdateOpacity);
				trackBar.AutoSize = false;
				trackBarHost = new ToolStripControlHost(trackBar);
				trackBarHost.Size = opacityToolStripMenuItem.Size;
				this.opacityToolStripMenuItem.DropDownItems.Add(trackBarHost);
				#endregion
				#region action textbox init
				action = new TextBox();
				action.AutoSize = false;
				action.Width = 45;
				action.TextChanged += new EventHandler(UpdateOpacity);
				actionHost = new ToolStripControlHost(action);
				actionHost.AutoSize = false;
				actionHost.Size = defaultActionToolStripMenuItem.Size;
				this.defaultActionToolStripMenuItem.DropDownItems.Add(actionHost);
				#endregion
			}
		}
		
		/// <summary>
		/// Loads the image before the form is shown. Because loaded is still false, the
		/// CurrentBitmap setter only swaps and resizes, and OnLoad then skips its fallback search
		/// since an image is present.
		/// </summary>
		public TelnoLix(MainForm parentForm, string fileName) : this(parentForm)
		{
			this.currenBitmapFileName = fileName;
			LoadImageFromFile(fileName);
		}
		#endregion
		

		protected override void Dispose(bool disposing)
		{
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
				// Mono leaves a menu's drop-down items out of its disposal: the hosted track bar and action box go here.
				trackBarHost.Dispose();
				actionHost.Dispose();
				MMUtils.DisposeBitmap(ref currentBitmap);
				MMUtils.DisposeBitmap(ref currentGifFrameImage);
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// The form's BackColor and TransparencyKey are both red, so red pixels are shown as
		/// see-through. The client panel is hidden, and the timers, menu and tooltip are registered
		/// with components, so Dispose releases them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.loadTimer = new System.Windows.Forms.Timer(this.components);
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.loadImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeThisImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.defaultActionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.alwaysOnTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.opacityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.animateTimer = new System.Windows.Forms.Timer(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// clientPanel
			// 
			this.clientPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.clientPanel.ContextMenuStrip = this.contextMenuStrip;
			this.clientPanel.Margin = new System.Windows.Forms.Padding(0);
			this.clientPanel.Size = new System.Drawing.Size(400, 392);
			this.clientPanel.Visible = false;
			// 
			// loadTimer
			// 
			this.loadTimer.Interval = 1000;
			this.loadTimer.Tick += new System.EventHandler(this.LoadTimerTick);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.loadImageToolStripMenuItem,
									this.removeThisImageToolStripMenuItem,
									this.toolStripMenuItem3,
									this.defaultActionToolStripMenuItem,
									this.alwaysOnTopToolStripMenuItem,
									this.opacityToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip1";
			this.contextMenuStrip.Size = new System.Drawing.Size(191, 120);
			this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStripOpening);
			// 
			// loadImageToolStripMenuItem
			// 
			this.loadImageToolStripMenuItem.Name = "loadImageToolStripMenuItem";
			this.loadImageToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
			this.loadImageToolStripMenuItem.Text = "Change...";
			this.loadImageToolStripMenuItem.Click += new System.EventHandler(this.LoadImage);
			// 
			// removeThisImageToolStripMenuItem
			// 
			this.removeThisImageToolStripMenuItem.Name = "removeThisImageToolStripMenuItem";
			this.removeThisImageToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
			this.removeThisImageToolStripMenuItem.Text = "Remove...";
			this.removeThisImageToolStripMenuItem.Click += new System.EventHandler(this.RemoveThisImageToolStripMenuItemClick);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(187, 6);
			// 
			// defaultActionToolStripMenuItem
			// 
			this.defaultActionToolStripMenuItem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.defaultActionToolStripMenuItem.Name = "defaultActionToolStripMenuItem";
			this.defaultActionToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
			this.defaultActionToolStripMenuItem.Text = "Double click action";
			// 
			// alwaysOnTopToolStripMenuItem
			// 
			this.alwaysOnTopToolStripMenuItem.Name = "alwaysOnTopToolStripMenuItem";
			this.alwaysOnTopToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
			this.alwaysOnTopToolStripMenuItem.Text = "Always on top";
			this.alwaysOnTopToolStripMenuItem.Click += new System.EventHandler(this.CheckableToolStripMenuItemClick);
			// 
			// opacityToolStripMenuItem
			// 
			this.opacityToolStripMenuItem.Name = "opacityToolStripMenuItem";
			this.opacityToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
			this.opacityToolStripMenuItem.Text = "Opacity";
			// 
			// animateTimer
			// 
			this.animateTimer.Tick += new System.EventHandler(this.AnimateTimerTick);
			// 
			// toolTip
			// 
			this.toolTip.Active = false;
			this.toolTip.UseAnimation = false;
			this.toolTip.UseFading = false;
			this.toolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.ToolTipPopup);
			// 
			// TelnoLix
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Red;
			this.ClientSize = new System.Drawing.Size(400, 392);
			this.ContextMenuStrip = this.contextMenuStrip;
			this.ControlBox = false;
			this.Controls.Add(this.clientPanel);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "TelnoLix";
			this.Opacity = 0D;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "TopIcon";
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.Red;
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TelnoLixMouseUp);
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TelnoLixMouseDoubleClick);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.TelnoLixPaint);
			this.Closed += new EventHandler(TelnoLixClosed);
			this.Activated += new EventHandler(TelnoLixActivated);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TelnoLixMouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TelnoLixMouseMove);
			this.Controls.SetChildIndex(this.clientPanel, 0);
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private Bitmap currentBitmap;
		public Bitmap CurrentBitmap {
			get {
				return currentBitmap;
			}
			// Order matters: animation stops and the window fades out before the old bitmap is
			// disposed, so no tick or paint uses a released image. The window is then resized to
			// the new image at its current Left and Top. Only after the first load tick does it
			// also restore saved settings, fade back in and restart animation.
			set {
				StopGifAnimation();
				if(loaded) {
					FadeOut();
				}
				MMUtils.DisposeBitmap(ref currentBitmap);
				if(value != null) {
					// Still images get their top-left pixel colour made transparent. Animated GIFs
					// are skipped here because each frame is keyed when AnimateTimerTick copies
					// it.
					if(!IsAnimatedGif(value)) {
						try {
							value.MakeTransparent(value.GetPixel(0, 0));
						} catch {}
					}
					Bounds = new Rectangle(
					         Left,
					         Top,
					         value.Width,
					         value.Height);
					MMUtils.DisposeBitmap(ref currentBitmap);
					currentBitmap = value;
				}
				if(loaded) {
					this.LoadCurrentBitmapSettings();
					this.Refresh();
					FadeIn();
					StartGifAnimation();
				}
			}
		}
		
		public string currenBitmapFileName;
		
		private void TelnoLixPaint(object sender, PaintEventArgs e)
		{
			// Nothing is drawn before the first load tick. While the animation timer runs, the
			// latest copied frame is drawn in place of the source bitmap.
			if(loaded && CurrentBitmap != null) {
				if(animateTimer.Enabled && currentGifFrameImage != null) {
					e.Graphics.DrawImage(currentGifFrameImage, 0, 0);
				} else {
					e.Graphics.DrawImage(CurrentBitmap, 0, 0);
				}
			}
		}
		
		private void TelnoLixClosed(object sender, EventArgs e)
		{
			// Settings are written before fading, so the saved values are those the user last set.
			SaveCurrentBitmapSettings();
			FadeOut();
		}
		
		private void FadeOut()
		{
			// Lowers opacity in steps of 0.01 on the UI thread until it reaches zero. This blocks
			// input until the loop ends.
			while(Opacity > 0) {
				this.Invalidate();
				Opacity -= 0.01f;
			}
		}
		
		private void FadeIn()
		{
			// Example: a slider value of 50 gives a target of 0.5. From 0.001 that takes about 50
			// steps of 0.01.
			double toOpacity = Convert.ToDouble(trackBar.Value) / 100.0;
			while(Opacity < toOpacity) {
				this.Invalidate();
				Opacity += 0.01f;
			}
		}
		
		private void TelnoLixMouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left) {
				Cursor.Current = Cursors.Hand;
				bMouseDown = true;
				x0 = e.X;
				y0 = e.Y;
			}
		}
		
		private void TelnoLixMouseMove(object sender, MouseEventArgs e)
		{
			if(!IsLocked && bMouseDown) {
				// Moving the window by the cursor's offset from the grab point keeps the same
				// image pixel under the mouse. Locked windows ignore the drag.
				Left += e.X - x0;
				Top += e.Y - y0;
			}
			toolTip.RemoveAll();
		}
		
		private void TelnoLixMouseUp(object sender, MouseEventArgs e)
		{
			if(bMouseDown) {
				Cursor.Current = Cursors.Default;
				bMouseDown = false;
			}
		}
		
		private void UpdateOpacity(object sender, EventArgs e)
		{
			// Ignored before the first load tick, so settings restored earlier do not reveal the
			// window too soon.
			if(loaded) {
				Opacity = Convert.ToDouble(trackBar.Value) / 100.0;
			}
		}
		
		public void SaveCurrentBitmapSettings()
		{
			// Every value is keyed by the image file name, so each image keeps its own settings.
			// Nothing is saved when there is no file name.
			if(!String.IsNullOrEmpty(this.currenBitmapFileName)) {
				MMApplication.GetSettings().SetBoolValue(currenBitmapFileName, "TopMost",  this.TopMost);
				MMApplication.GetSettings().SetIntValue(currenBitmapFileName, "Left",  this.Left);
				MMApplication.GetSettings().SetIntValue(currenBitmapFileName, "Top",  this.Top);
				MMApplication.GetSettings().SetIntValue(currenBitmapFileName, "Opacity",  this.trackBar.Value);
				MMApplication.GetSettings().SetStringValue(currenBitmapFileName, "Action",  this.action.Text);
			}
		}
		
		public void LoadCurrentBitmapSettings()
		{
			if(!String.IsNullOrEmpty(this.currenBitmapFileName)) {
				int left = MMApplication.GetSettings().GetIntValue(currenBitmapFileName, "Left", Left);
				int top = MMApplication.GetSettings().GetIntValue(currenBitmapFileName, "Top", Top);
				// A saved position is applied only if it lies in the working area of the window's
				// screen. This keeps a window from opening off-screen after the display layout
				// changes.
				if(Screen.FromControl(this).WorkingArea.Contains(left, top)) {
					this.Left = left;
					this.Top = top;
				}
				this.TopMost = MMApplication.GetSettings().GetBoolValue(currenBitmapFileName, "TopMost",  this.TopMost);
				this.trackBar.Value = MMApplication.GetSettings().GetIntValue(currenBitmapFileName, "Opacity",  50);
				this.action.Text = MMApplication.GetSettings().GetStringValue(currenBitmapFileName, "Action", "");
			}
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			StringBuilder s = new StringBuilder();
			s.AppendLine("The name of the application or the name of a document");
			s.AppendLine("to start on double click");
			s.AppendLine("examples:");
			s.AppendLine("   notepad.exe");
			s.AppendLine("   http:\\\\www.iconmaker.example\\");
			s.AppendLine("   c:\\Program Files\\TopIcon\\readme.txt");
			actionHost.ToolTipText = s.ToString();
			defaultActionToolStripMenuItem.ToolTipText = "Application name or document to start on double click";
			trackBarHost.ToolTipText = "Level of transparency";
			opacityToolStripMenuItem.ToolTipText = "Level of transparency";
			alwaysOnTopToolStripMenuItem.ToolTipText = "Indicates whether the icon should be displayed as a topmost object on the desktop";
			removeThisImageToolStripMenuItem.ToolTipText = "Removes the icon from the desktop";
			loadImageToolStripMenuItem.ToolTipText = "Replaces icon with a different one";
			clientPanel.Visible = false;
			// Near-zero opacity keeps the window hidden until LoadTimerTick fades it in.
			Opacity = 0.001;
			this.updateControlsHandler += new EventHandler(UpdateOpacity);
			
			// With no image yet, the saved file name is tried first. If that file no longer
			// exists, the sample GIF next to the executable is used and placed near the
			// bottom-right of the work area. If no image loads at all, the window closes.
			if(CurrentBitmap == null) {
				LoadCurrentBitmapSettings();
				if(!File.Exists(currenBitmapFileName)) {
					this.currenBitmapFileName = Path.GetDirectoryName(Application.ExecutablePath);
					this.currenBitmapFileName = Path.Combine(currenBitmapFileName, "topicon_sample.gif");
					if(File.Exists(currenBitmapFileName)) {
						CurrentBitmap = new Bitmap(currenBitmapFileName);
						action.Text = "http:\\\\www.iconmaker.example\\";
						this.Left = Screen.FromControl(this).WorkingArea.Width - CurrentBitmap.Width;
						this.Top = Screen.FromControl(this).WorkingArea.Height - CurrentBitmap.Height - 10;
					}
				} else {
					LoadImageFromFile(currenBitmapFileName);
				}
			}
			if(CurrentBitmap == null) {
				this.Close();
			}
			this.ShowInTaskbar = false;
		}
		
		[EditorBrowsable]
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// The timer interval is 1000 ms, and its tick disables the timer, so the fade-in
			// happens once, about a second after the window is shown.
			loadTimer.Enabled = true;
		}

		/// <summary>
		/// Returns false if the image cannot be opened, or if the user declines to load an image
		/// larger than the work area; in that case the rejected bitmap is disposed. On success the
		/// image goes through the CurrentBitmap setter.
		/// </summary>
		private bool LoadImageFromFile(string fileName)
		{
			Bitmap nextBitmap = null;
			try {
				nextBitmap = new Bitmap(fileName);
				if(nextBitmap != null) {
					Rectangle r = Screen.FromControl(this).WorkingArea;
					if(r.Width < nextBitmap.Width ||
					   Screen.FromControl(this).WorkingArea.Height < nextBitmap.Height) {
						if(MessageBox.Show("The selected image is bigger than your desktop boundaries. Are you sure you want to load selected image?",
						                   "Please confirm loading big image",
						                   MessageBoxButtons.OKCancel,
						                   MessageBoxIcon.Question) != DialogResult.OK) {
							nextBitmap.Dispose();
							return false;
						}
					}
				}
				CurrentBitmap = nextBitmap;
			} catch {
				return false;
			}
			return true;
		}

		void LoadImage(object sender, EventArgs e)
		{
			// Settings are saved under the old file name before the dialog replaces it. If the
			// chosen file fails to load, the old name is put back so later saves go to the image
			// still shown.
			SaveCurrentBitmapSettings();
			var mmFormats = new MMImageFormats();
			MMForm.OpenFileDialog.Multiselect = false;
			string oldFileName = currenBitmapFileName;
			if(MMForm.LocateFileNameForOpen(ref this.currenBitmapFileName, mmFormats)) {
				if(!LoadImageFromFile(currenBitmapFileName)) {
					currenBitmapFileName = oldFileName;
				}
			}
		}
		
		void LoadTimerTick(object sender, EventArgs e)
		{
			loadTimer.Enabled = false;
			this.Opacity = 0.001;
			loaded = true;
			Refresh();
			FadeIn();
			StartGifAnimation();
		}

		void ContextMenuStripOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A locked window shows no menu. The hosted controls are also disabled, and the check
			// mark is synced with TopMost before display.
			if(IsLocked) {
				e.Cancel = true;
			}
			this.action.Enabled = !IsLocked;
			this.trackBar.Enabled = !IsLocked;
			this.alwaysOnTopToolStripMenuItem.Checked = TopMost;
		}
		
		bool IsAnimatedGif(Bitmap bmp)
		{
			bool animatedGif = false;
			FrameDimension firstDimension = null;
			// An image counts as animated when its first frame dimension has more than one frame.
			if(bmp != null && bmp.FrameDimensionsList.Length > 0 && null != (firstDimension = new FrameDimension(bmp.FrameDimensionsList[0]))) {
				animatedGif = (bmp.GetFrameCount(firstDimension) > 1);
			}
			return animatedGif;
		}
		
		void StartGifAnimation()
		{
			if(null != CurrentBitmap && CurrentBitmap.FrameDimensionsList.Length > 0) {
				currentGifFrameIndex = -1;
				currentGifFrameDimension = new FrameDimension(CurrentBitmap.FrameDimensionsList[0]);
				currentGifFrameCount = CurrentBitmap.GetFrameCount(currentGifFrameDimension);
				if(currentGifFrameCount > 1) {
					Invalidate();
					// The first delay sets the interval for the first tick. Example: a value of 5
					// gives 50 ms, and 0 is raised to 1, giving 10 ms.
					currentGifTimes = CurrentBitmap.GetPropertyItem(0x5100).Value;
					animateTimer.Interval = Math.Max(BitConverter.ToInt32(currentGifTimes, 0), 1) * 10;
					animateTimer.Enabled = true;
				}
			}
		}
		
		void StopGifAnimation()
		{
			animateTimer.Enabled = false;
			Invalidate();
			currentGifFrameIndex = -1;
			MMUtils.DisposeBitmap(ref currentGifFrameImage);
			currentGifFrameDimension = null;
			currentGifFrameCount = -1;
		}

		/// <summary>
		/// The timer is paused while the frame is prepared. The index wraps to 0 past the last
		/// frame, and also on the first tick when it starts at -1. Example with 3 frames: -1
		/// becomes 0, then 1 and 2, and 3 wraps back to 0.
		/// </summary>
		void AnimateTimerTick(object sender, EventArgs e)
		{
			animateTimer.Enabled = false;
			currentGifFrameIndex ++;
			if(currentGifFrameIndex >= currentGifFrameCount || currentGifFrameIndex < 1) {
				currentGifFrameIndex = 0;
			}
			CurrentBitmap.SelectActiveFrame(currentGifFrameDimension, currentGifFrameIndex);
			// GDI+ lists the delays of all frames; libgdiplus (Mono) only that of the active frame.
			if(currentGifTimes.Length < 4 * currentGifFrameCount) {
				currentGifTimes = CurrentBitmap.GetPropertyItem(0x5100).Value;
			}
			// The active frame is copied and keyed on its own colour, and the previous copy is
			// disposed. Paint then draws a stable image.
			Bitmap theFrame = new Bitmap(CurrentBitmap);
			theFrame.MakeTransparent();
			MMUtils.DisposeBitmap(ref currentGifFrameImage);
			currentGifFrameImage = theFrame;
			// The delay offset wraps at the length of the delay list. With 12 bytes, frame 2 reads
			// offset 8; with a single 4-byte entry, every frame reads offset 0.
			animateTimer.Interval = Math.Max(BitConverter.ToInt32(currentGifTimes, 4 * currentGifFrameIndex % currentGifTimes.Length), 1) * 10;
			Invalidate();
			animateTimer.Enabled = true;
		}

		void TelnoLixMouseDoubleClick(object sender, MouseEventArgs e)
		{
			// An empty action prompts for setup only when unlocked; a locked window does nothing.
			// Shell execution lets documents and addresses open with their associated program.
			// Start errors are reported only when unlocked.
			if(String.IsNullOrEmpty(this.action.Text)) {
				if(!IsLocked) {
					MessageBox.Show("Please use context menu to define double click action first", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			} else {
				try {
					System.Diagnostics.Process p = new System.Diagnostics.Process();
					p.StartInfo.FileName = this.action.Text;
					p.StartInfo.UseShellExecute = true;
					p.StartInfo.RedirectStandardOutput = false;
					p.Start();
				} catch(Exception ex) {
					if(!IsLocked) {
						StringBuilder s = new StringBuilder();
						s.AppendLine("Error executing '"+action.Text+"'");
						s.AppendLine(ex.Message);
						MessageBox.Show(s.ToString(),
						                "Unable to perform double click action",
						                MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		void RemoveThisImageToolStripMenuItemClick(object sender, EventArgs e)
		{
			this.Close();
		}
		
		void CheckableToolStripMenuItemClick(object sender, EventArgs e)
		{
			this.TopMost = !this.TopMost;
		}
		
		protected override CreateParams CreateParams {
			get {
				CreateParams result = base.CreateParams;
				result.Style &= MMWin32.WS_SIZEBOX;
				return result;
			}
		}
		
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg) {
				default:
					base.WndProc(ref m);
					break;
			}
		}
		
		private void TelnoLixActivated(object sender, EventArgs e)
		{
		}

		void ToolTipPopup(object sender, PopupEventArgs e)
		{
		}
	}
	
	internal sealed class Program
	{
		/// <summary>
		/// Main application entry point
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// An exception that escapes start-up is shown in a message box, and then Main returns.
			try {
				MMApplication.RunOneInstanceApplication("TopIcon",
				                                        typeof(MainForm),
				                                        System.Reflection.Assembly.GetExecutingAssembly(), args);
			} catch (Exception ex) {
				MessageBox.Show(ex.Message, "Fatal error, unable to continue", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
