/*
 * Runs a desktop widget that shows post, thread and PM counts. Main loads the user settings, base
 * settings and texts, builds the form and runs a message loop without a main form, so only
 * Application.Exit in CloseClicked ends it. A 60-second timer starts a background thread that
 * fetches data through LiveRequest and then marshals setControls back to the UI thread. The tray
 * icon's context menu toggles UserConfig settings, saves them at once and reapplies z-order or
 * click-through. When the PM count rises, a TaskbarNotifier pops up and a sound plays on its own
 * thread.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

namespace LiveBB
{
	public class MainForm : SkinForm
	{
		/// <summary>
		/// Extended-style index and bits; the constructor ORs WS_EX_TOOLWINDOW into the current
		/// style.
		/// </summary>
		private const Int32 GWL_EXSTYLE = -20;
		private const Int32 WS_EX_TOOLWINDOW = 0x00000080; 
		private const Int32 WS_EX_APPWINDOW  = 0x00040000;
		private const Int32 WS_EX_TRANSPARENT = 0x20;

		/// <summary>
		/// SetWindowPos flags that keep size and position, skip activation and, in the constructor,
		/// show the window.
		/// </summary>
		private const uint SWP_NOSIZE     = 0x0001;
		private const uint SWP_NOMOVE     = 0x0002;
		private const uint SWP_NOACTIVATE = 0x0010;
		private const uint SWP_SHOWWINDOW = 0x0040;

		[DllImport("user32.dll")]
		private static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
		
		[DllImport("user32")]
		public static extern int SetParent(Int32 hWndChild, Int32 hWndNewParent);
		
		[DllImport("user32")]
		public static extern int FindWindow(
			string lpClassName, 
			string lpWindowName);
		
		[DllImport("WinMM.dll")]
		public static extern bool PlaySound(byte[] wfname, Int32 fuSound);


		#region Member
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelStatsValues;
		private System.Windows.Forms.Label labelCountPM;
		private System.Windows.Forms.PictureBox iconPM;
		private System.Windows.Forms.Label labelLiveName;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.Label labelStatsText;

		/// <summary>
		/// Loaded once from ImagePath and drawn at 0,0 on every background paint.
		/// </summary>
		private Image backgroundImage;

		private MenuItem menuItemVisible;
		private MenuItem menuItemAlwaysOnTop;
		private MenuItem menuItemLocked;
		private MenuItem menuItemClickThrough;
		private TaskbarNotifier taskbarNotifier;
		
		/// <summary>
		/// Client width and the two heights. The small height is also the baseline for placing the
		/// PM icon.
		/// </summary>
		private int windowWidth = 232;
		private int windowHeigthSmall = 69;
		private int windowHeigthBig   = 93;

		#endregion
		
		public MainForm() {
			InitializeComponent();

			// set Colors
			this.BackColor = BaseConfig.BackColor;
			labelLiveName.ForeColor   = BaseConfig.ForeColor;
			labelStatsText.ForeColor  = BaseConfig.ForeColor;
			labelStatsValues.ForeColor= BaseConfig.ForeColor;
			labelCountPM.ForeColor    = BaseConfig.ForeColor;

			// Linux has no Tahoma: the stats take the font that BaseConfig names for it (in points).
			if(Environment.OSVersion.Platform == PlatformID.Unix) {
				Font linuxFont = new Font(BaseConfig.LinuxFont, Convert.ToSingle(BaseConfig.LinuxFontSize), FontStyle.Bold);
				labelStatsText.Font   = linuxFont;
				labelStatsValues.Font = linuxFont;
			}

			// Drag Event Handler
			addDragEventHandler(labelStatsText);
			addDragEventHandler(labelStatsValues);
			
		  // Reading Handle creates the native window. The tool-window bit keeps it out of the
		  // taskbar and the Alt+Tab list, and the other style bits are kept.
		  int iStyle = GetWindowLong(this.Handle, GWL_EXSTYLE);			
			SetWindowLong(this.Handle, GWL_EXSTYLE, iStyle | WS_EX_TOOLWINDOW);
			
			// Makes SkinForm's mouse-up handler write the new PosX/PosY to the config after each
			// drag.
			SavePosition = true;
			
			// The order matters. The labels exist from InitializeComponent, and the saved location
			// is applied before SetWindowPos shows the window.
			resizeWindow();
			setStatsLabels();
			addMenu();
			setClickThrough();
			setDesktopLocation();
			// Insert-after handle 1 is the bottom of the z-order. The window is shown without
			// moving, sizing or activating it, and setZPosition then makes it topmost if
			// AlwaysOnTop is set.
			SetWindowPos(this.Handle, 
				1, 
				0,
				0,
				0,
				0,
				SWP_NOSIZE     |
				SWP_NOMOVE     |
				SWP_NOACTIVATE |
				SWP_SHOWWINDOW );
			setZPosition();
			
			// Placeholder until the first fetch finishes. refreshData returns at once because the
			// fetch runs on another thread.
			labelLiveName.Text = Texts.RequestData;
			refreshData();
			timer1.Start();
		}

		[STAThread]
		public static void Main(string[] args) {
			try {
				// These must load before the form is built, because the constructors and
				// InitializeComponent read UserConfig, BaseConfig and Texts.
				UserConfig.LoadConfig();
				BaseConfig.LoadConfig();
				Texts.LoadTexts();
				MainForm mainForm = new MainForm();
				// Hide undoes the SWP_SHOWWINDOW from the constructor when the widget was saved as
				// hidden.
				if(!UserConfig.Visible)
					mainForm.Hide();
				else
					mainForm.Show();
				Application.Run();
			}
			catch(Exception ex) {
				// Any exception from startup or from the message loop is reported by its message,
				// and then Main returns.
				Console.WriteLine(ex.Message);
				MessageBox.Show(ex.Message);
			}
		}


		#region UserInterface
		
		/// <summary>
		/// The form starts at the big height, and resizeWindow shrinks it if favourites are off.
		/// The PM icon is anchored to the bottom right of the small layout: a 16 by 16 image gives
		/// X = 232 - 16 - 3 = 213 and Y = 69 - 16 - 2 = 51, and the count label sits 24 pixels to
		/// its left.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelStatsText = new System.Windows.Forms.Label();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.labelLiveName = new System.Windows.Forms.Label();
			this.iconPM = new System.Windows.Forms.PictureBox();
			this.labelCountPM = new System.Windows.Forms.Label();
			this.labelStatsValues = new System.Windows.Forms.Label();
			this.SuspendLayout();
			
			//
			// labelStatsText
			//
			this.labelStatsText.BackColor = System.Drawing.Color.Transparent;
			this.labelStatsText.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.labelStatsText.Location = new System.Drawing.Point(8, 24);
			this.labelStatsText.Name = "labelStatsText";
			this.labelStatsText.Size = new System.Drawing.Size(104, 65);
			this.labelStatsText.TabIndex = 1;
			
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.Icon = new System.Drawing.Icon(BaseConfig.ImagePath+"icon.ico");
			this.notifyIcon1.Text = BaseConfig.Title + ": " + UserConfig.Nickname;
			this.notifyIcon1.Visible = true;
			
			//
			// timer1
			//
			this.timer1.Interval = 60000;
			this.timer1.Tick += new System.EventHandler(this.Timer1Tick);
			
			//
			// labelLiveName
			//
			this.labelLiveName.BackColor = System.Drawing.Color.Transparent;
			this.labelLiveName.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelLiveName.Font = new System.Drawing.Font("Verdana", 8.5F, System.Drawing.FontStyle.Underline);
			this.labelLiveName.Location = new System.Drawing.Point(6, 5);
			this.labelLiveName.Name = "labelLiveName";
			this.labelLiveName.Size = new System.Drawing.Size(220, 16);
			this.labelLiveName.TabIndex = 4;
			this.labelLiveName.TabStop = true;
			this.labelLiveName.Text = BaseConfig.Title;
			this.labelLiveName.Click += new System.EventHandler(this.LabelLiveNameClick);
			
			//
			// iconPM
			//
			this.iconPM.Image = Image.FromFile(BaseConfig.ImagePath+"newPM.png");
			int iconX = windowWidth-this.iconPM.Image.Width-3;
			int iconY = windowHeigthSmall-this.iconPM.Image.Height-2;
			this.iconPM.Location = new System.Drawing.Point(iconX, iconY);
			this.iconPM.BackColor = Color.Transparent;
			this.iconPM.Name = "iconPM";
			this.iconPM.Size = iconPM.Image.Size;
			this.iconPM.TabIndex = 6;
			this.iconPM.TabStop = false;
			this.iconPM.Visible = false;
			
			//
			// labelCountPM
			//
			this.labelCountPM.BackColor = System.Drawing.Color.Transparent;
			this.labelCountPM.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelCountPM.Location = new System.Drawing.Point(iconX-24, iconY+1);
			this.labelCountPM.Name = "labelCountPM";
			this.labelCountPM.Size = new System.Drawing.Size(24, 16);
			this.labelCountPM.TabIndex = 7;
			this.labelCountPM.Text = "0";
			this.labelCountPM.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelCountPM.Visible = false;
			
			//
			// labelStatsValues
			//
			this.labelStatsValues.BackColor = System.Drawing.Color.Transparent;
			this.labelStatsValues.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.labelStatsValues.Location = new System.Drawing.Point(96, 24);
			this.labelStatsValues.Name = "labelStatsValues";
			this.labelStatsValues.Size = new System.Drawing.Size(72, 65);
			this.labelStatsValues.TabIndex = 2;
			this.labelStatsValues.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 15);
			this.backgroundImage = Image.FromFile(BaseConfig.ImagePath+"background.png");
			this.ClientSize = new System.Drawing.Size(windowWidth, windowHeigthBig);
			this.Controls.Add(this.labelStatsValues);
			this.Controls.Add(this.labelCountPM);
			this.Controls.Add(this.iconPM);
			this.Controls.Add(this.labelLiveName);
			this.Controls.Add(this.labelStatsText);
			this.Font = new System.Drawing.Font("Courier New", 9.75F, FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HelpButton = true;
			this.Icon = new System.Drawing.Icon(BaseConfig.ImagePath+"icon.ico");
			this.Name = "MainForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = BaseConfig.Title;
			this.Move += new System.EventHandler(this.MainFormMove);
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// The check marks start from UserConfig. Each click handler then flips the mark and the
		/// setting separately, so they stay in step only if they start in step. The menu is
		/// attached only to the tray icon.
		/// </summary>
		private void addMenu() {
			this.menuItemVisible = new MenuItem(Texts.MenuVisible, new EventHandler(VisibleClicked));
			this.menuItemAlwaysOnTop = new MenuItem(Texts.MenuAlwaysOnTop, new EventHandler(OnTopClicked));
			this.menuItemClickThrough = new MenuItem(Texts.MenuClickThrough, new EventHandler(ClickThroughClicked));
			this.menuItemLocked = new MenuItem(Texts.MenuLocked, new EventHandler(LockedClicked));
			MenuItem separator1 = new MenuItem("-");
			MenuItem menuItemPreferences = new MenuItem(Texts.MenuPreferences, new EventHandler(PreferencesClicked));
			MenuItem menuItemAbout = new MenuItem(Texts.MenuAbout, new EventHandler(AboutClicked));
			MenuItem separator2 = new MenuItem("-");
			MenuItem menuItemExit = new MenuItem(Texts.MenuExit, new EventHandler(CloseClicked));
			
			menuItemVisible.Checked = UserConfig.Visible;
			menuItemAlwaysOnTop.Checked = UserConfig.AlwaysOnTop;
			menuItemLocked.Checked = UserConfig.Locked;
			menuItemClickThrough.Checked = UserConfig.ClickThrough;
			contextMenu1.MenuItems.Add(menuItemVisible);
			contextMenu1.MenuItems.Add(menuItemAlwaysOnTop);
			contextMenu1.MenuItems.Add(menuItemClickThrough);
			contextMenu1.MenuItems.Add(menuItemLocked);
			contextMenu1.MenuItems.Add(separator1);
			contextMenu1.MenuItems.Add(menuItemPreferences);
			contextMenu1.MenuItems.Add(menuItemAbout);
			contextMenu1.MenuItems.Add(separator2);
			contextMenu1.MenuItems.Add(menuItemExit);
			
			notifyIcon1.ContextMenu = contextMenu1;
			
		}
		
		/// <summary>
		/// Clearing to the back color first fills any area that the image leaves uncovered or
		/// transparent.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
			e.Graphics.Clear(BaseConfig.BackColor);
			e.Graphics.DrawImage(backgroundImage, 0, 0);
		}
		#endregion
		#region Event Handling
		
		/// <summary>
		/// Disposing the tray icon removes it from the tray. Application.Exit is still needed
		/// because the loop in Main runs without a form.
		/// </summary>
		void CloseClicked(object sender, System.EventArgs e) {
			notifyIcon1.Dispose();
			this.Close();
			Application.Exit();
		}
		
		/// <summary>
		/// The dialog is modal, so Opacity is read again from UserConfig only after it closes.
		/// </summary>
		void PreferencesClicked(object sender, System.EventArgs e) {
			PreferencesForm preferencesForm = new PreferencesForm(this);
			preferencesForm.ShowDialog();
			preferencesForm.Dispose();
			this.Opacity = UserConfig.Opacity;
		}
		
		void AboutClicked(object sender, System.EventArgs e) {
			AboutForm aboutForm = new AboutForm();
			aboutForm.ShowDialog();
			aboutForm.Dispose();
		}
		
		/// <summary>
		/// The form, the setting and the check mark are each flipped on their own, then the setting
		/// is saved.
		/// </summary>
		void VisibleClicked(object sender, System.EventArgs e) {
			this.Visible = !this.Visible;
			UserConfig.Visible = !UserConfig.Visible;
			setZPosition();
			menuItemVisible.Checked = !menuItemVisible.Checked;
			UserConfig.SaveConfigFile();
		}
		
		void OnTopClicked(object sender, System.EventArgs e) {
			UserConfig.AlwaysOnTop = !UserConfig.AlwaysOnTop;
			menuItemAlwaysOnTop.Checked = !menuItemAlwaysOnTop.Checked;
			setZPosition();
			UserConfig.SaveConfigFile();
		}
		
		void ClickThroughClicked(object sender, System.EventArgs e) {
			UserConfig.ClickThrough = !UserConfig.ClickThrough;
			menuItemClickThrough.Checked = !menuItemClickThrough.Checked;
			setClickThrough();
			UserConfig.SaveConfigFile();
		}
		
		void LockedClicked(object sender, System.EventArgs e) {
			UserConfig.Locked = !UserConfig.Locked;
			menuItemLocked.Checked = !menuItemLocked.Checked;
			UserConfig.SaveConfigFile();
		}

		/// <summary>
		/// Topmost when AlwaysOnTop is set, otherwise sent to the bottom of the z-order.
		/// </summary>
		private void setZPosition() {
			if(!UserConfig.AlwaysOnTop)
				setToDesktop();
			else
				setToTop();
		}

		void LabelLiveNameClick(object sender, System.EventArgs e) {
			openLink(BaseConfig.Link);
		}
		
		/// <summary>
		/// Opens the link with the browser from the preferences, else with the shell.
		/// </summary>
		public static void openLink(string link) {
			// The configured browser receives the link as its argument. With no browser set, the
			// shell chooses the program.
			if(UserConfig.Browser != "")
				Process.Start(UserConfig.Browser, link);
			else Process.Start(link);
		}
		
		#endregion
		
		/// <summary>
		/// Runs on the worker thread. A missing nickname or hash sets an error instead of sending a
		/// request. In both cases Invoke runs setControls on the UI thread and blocks until it is
		/// done.
		/// </summary>
		private void refreshDataThread() {
			if(UserConfig.Nickname == "" || UserConfig.PWHash == "")
				LiveData.ErrorMsg = Texts.ErrorMissingData;
			else LiveRequest.RequestData(UserConfig.Nickname, UserConfig.PWHash);
			
			this.Invoke(new MethodInvoker(setControls));
		}
		
		public void refreshData() {
			Thread runThread = new System.Threading.Thread(new ThreadStart(refreshDataThread));
			// A fetch still running does not keep the process alive after Exit.
			runThread.IsBackground = true;
			runThread.Start();
		}

		/// <summary>
		/// Fires every 60000 ms, and each tick starts a new fetch thread.
		/// </summary>
		private void Timer1Tick(object sender, System.EventArgs e) {
			refreshData();
		}

		// fit Window Size
		public void resizeWindow() {
			// The big height makes room for the two favourite rows that setStatsLabels appends.
			if(UserConfig.EnableFavs)
				this.Height = windowHeigthBig;
			else
				this.Height = windowHeigthSmall;
			setStatsLabels();
		}

		/// <summary>
		/// Runs on the UI thread after each fetch. A non-empty ErrorMsg replaces the title label
		/// and shortens the tray text to the title and nickname.
		/// </summary>
		private void setControls() {
			if(LiveData.ErrorMsg.Length > 0)
				labelLiveName.Text = LiveData.ErrorMsg;
			else labelLiveName.Text = BaseConfig.Title+": "+UserConfig.Nickname;
			
			setStatsLabels();
			
			if(LiveData.ErrorMsg.Length == 0)
				setTrayText(BaseConfig.Title+": "+UserConfig.Nickname+Environment.NewLine+LiveData.CountPosts+" "+Texts.Posts+" | "+LiveData.CountThreads+" "+Texts.Threads+" | "+LiveData.CountPMS+" "+Texts.PM);
			else   setTrayText(BaseConfig.Title+": "+UserConfig.Nickname);
			
			// labelCountPM.Text holds the count of the last fetch, or "0" at start; a failed fetch
			// keeps it. So 2 shown and 3 fetched raises one alert before the label is overwritten.
			if(Convert.ToInt32(labelCountPM.Text) < LiveData.CountPMS) 
				notifyPM();
			
			// With no PMs, the icon and count are hidden. The label is reset to "0" only after a
			// successful fetch, so after an error it keeps the last count.
			if(LiveData.CountPMS == 0) {
				if(LiveData.ErrorMsg.Length == 0)
					labelCountPM.Text = "0";
				iconPM.Hide();
				labelCountPM.Hide();
			}
			else {
				labelCountPM.Text = LiveData.CountPMS.ToString();
				labelCountPM.Show();
				iconPM.Show();
			}
			this.Refresh();
		}
		
		// The tray tooltip takes at most 63 characters, so a longer text is cut there.
		private void setTrayText(string text) {
			// A 70-character text keeps its first 63 characters. Shorter text is passed unchanged.
			notifyIcon1.Text = text.Length > 63 ? text.Substring(0, 63) : text;
		}
		
		#region Play Sounds and show NotifyWindow
		/// <summary>
		/// Each alert creates a new notifier, replacing the reference held in the field.
		/// </summary>
		private void notifyPM() {
			taskbarNotifier = new TaskbarNotifier();
			taskbarNotifier.Show(400, 3500, 400);
			playSound();
		}
		/// <summary>
		/// The sound runs on a separate thread so that a blocking PlaySound call does not hold up
		/// the UI.
		/// </summary>
		private void playSound() {
			Thread runThread = new System.Threading.Thread(new ThreadStart(playSoundThread));
			runThread.Start();
		}
		private void playSoundThread() {
			string path = BaseConfig.SoundPath+"newPM.wav";
			// PlaySound reads the name up to a NUL byte.
			PlaySound(Encoding.ASCII.GetBytes(path+"\0"), 0);
		}
		#endregion
				
		private void MainFormMove(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Builds two parallel columns, one line per stat, so the row order must match in both
		/// strings. The favourite rows are added only with EnableFavs, matching the taller window.
		/// </summary>
		private void setStatsLabels() {
			// set Labels
			// StatsText
			labelStatsText.Text = Texts.NewPosts   +Environment.NewLine
			                    +Texts.NewThreads  +Environment.NewLine
			                    +Texts.LastVisit;
			// Labels
			labelStatsValues.Text =LiveData.CountPosts+Environment.NewLine
			                    +LiveData.CountThreads+Environment.NewLine
			                    +LiveData.Timespan;
			if(UserConfig.EnableFavs) {
				labelStatsText.Text += Environment.NewLine+Texts.FavPosts+Environment.NewLine+Texts.FavThreads;
				labelStatsValues.Text += Environment.NewLine+LiveData.CountFavPosts+Environment.NewLine+LiveData.CountFavThreads;
			}
		}
		
	}
}
