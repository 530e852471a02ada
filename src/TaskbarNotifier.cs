/*
 * A small topmost popup that slides up at the bottom right of the screen's working area, stays,
 * then slides down and hides. One Windows Forms timer and a four-state machine drive it. Show
 * derives the timer intervals and pixel steps from three durations, then starts, extends or
 * restarts the cycle depending on the current state. OnTimer advances the state on each tick. Hide
 * stops the timer and resets the state at any point. Every slide targets the height hoehe,
 * captured once in the constructor.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LiveBB {

  public class TaskbarNotifier : SkinForm {

    private System.Windows.Forms.Label labelPNText;
    private System.Windows.Forms.PictureBox pictureBox1;
    /// <summary>
    /// The designed full height, read in the constructor before any slide changes Height.
    /// </summary>
    private int hoehe;

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    protected System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
    protected TaskbarStates taskbarState = TaskbarStates.hidden;
    protected Rectangle WorkAreaRectangle;
    protected int nShowEvents;
    protected int nHideEvents;
    protected int nVisibleEvents;
    protected int nIncrementShow;
    protected int nIncrementHide;

    public TaskbarNotifier() {
      this.InitializeComponent();

      // Showing once and hiding again creates the handle that Show later passes to ShowWindow.
      // base.Hide is used because this class's Hide does nothing while the state is hidden.
      this.WindowState = FormWindowState.Minimized;
      this.Show();
      base.Hide();
      this.WindowState = FormWindowState.Normal;
      this.ShowInTaskbar = false;
      this.TopMost = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.ControlBox = false;

      hoehe = Height;
      BackColor = BaseConfig.BackColor;
      Opacity = UserConfig.Opacity;
      this.labelPNText.ForeColor = BaseConfig.ForeColor;

      // Ticks while hidden match no case in OnTimer and do nothing.
      timer.Enabled = true;
      timer.Tick += new EventHandler(OnTimer);
    }

    private void InitializeComponent() {
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.labelPNText = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // pictureBox1
      // 
      this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
      this.pictureBox1.BackgroundImage = Image.FromFile(BaseConfig.ImagePath + "icon.png");
      this.pictureBox1.Location = new System.Drawing.Point(6, 5);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(16, 16);
      this.pictureBox1.TabIndex = 8;
      this.pictureBox1.TabStop = false;
      // 
      // labelPNText
      // 
      this.labelPNText.BackColor = System.Drawing.Color.Transparent;
      this.labelPNText.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelPNText.Location = new System.Drawing.Point(26, 7);
      this.labelPNText.Name = "labelPNText";
      this.labelPNText.Size = new System.Drawing.Size(131, 16);
      this.labelPNText.TabIndex = 7;
      // 
      // TaskbarNotifier
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(152, 29);
      this.ControlBox = false;
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.labelPNText);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TaskbarNotifier";
      this.ShowInTaskbar = false;
      this.TopMost = true;
      this.ResumeLayout(false);

    }

    public TaskbarStates TaskbarState {
      get { return taskbarState; }
    }

    public enum TaskbarStates {
      hidden,
      appearing,
      visible,
      disappearing
    }

    /// <summary>
    /// Times are in milliseconds. Each slide is split into N steps of about 10 ms, capped at the
    /// designed height. For 500 ms and height 29: N = 29, interval 17 ms, step 1 pixel.
    /// </summary>
    public void Show(int nTimeToShow, int nTimeToStay, int nTimeToHide) {
      labelPNText.Text = Texts.NewPM;
      // Returns the working area of the display containing the previous rectangle. On the first
      // call that rectangle is empty at the origin.
      WorkAreaRectangle = Screen.GetWorkingArea(WorkAreaRectangle);
      nVisibleEvents = nTimeToStay;

      int N;

      if (nTimeToShow > 10) {
        // Capping N at hoehe keeps the step at one pixel or more. For 200 ms the step is 29/20 = 1
        // pixel every 10 ms, but growth continues until the full height, so it takes 29 ticks.
        N = Math.Min(nTimeToShow / 10, hoehe);
        nShowEvents = nTimeToShow / N;
        nIncrementShow = hoehe / N;
      }
      else {
        nShowEvents = 10;
        nIncrementShow = hoehe;
      }

      if (nTimeToHide > 10) {
        N = Math.Min(nTimeToHide / 10, hoehe);
        nHideEvents = nTimeToHide / N;
        nIncrementHide = hoehe / N;
      }
      else {
        nHideEvents = 10;
        nIncrementHide = hoehe;
      }

      switch (taskbarState) {
        case TaskbarStates.hidden:
          // The window starts with zero height, 2 pixels above the work area bottom. Each tick
          // raises the top and adds the same height, so the bottom edge stays put.
          taskbarState = TaskbarStates.appearing;

          // unten rechts am Bildschirmrand
          SetBounds(WorkAreaRectangle.Right - this.Width,
          WorkAreaRectangle.Bottom - 2, Width, 0);

          timer.Interval = nShowEvents;
          timer.Start();

          // Win32 command 4 shows the window without activating it, so the popup does not take
          // focus.
          ShowWindow(this.Handle, 4);
          break;

        case TaskbarStates.appearing:
          Refresh();
          break;

        case TaskbarStates.visible:
          timer.Stop();
          timer.Interval = nVisibleEvents;
          timer.Start();
          Refresh();
          break;

        // A call while sliding out jumps back to full height and restarts the stay time.
        case TaskbarStates.disappearing:
          timer.Stop();
          taskbarState = TaskbarStates.visible;
          SetBounds(WorkAreaRectangle.Right - Width, WorkAreaRectangle.Bottom - hoehe - 2, Width, hoehe);
          timer.Interval = nVisibleEvents;
          timer.Start();
          Refresh();
          break;
      }
    }

    /// <summary>
    /// Does nothing when already hidden.
    /// </summary>
    public void Hide() {
      if (taskbarState != TaskbarStates.hidden) {
        timer.Stop();
        taskbarState = TaskbarStates.hidden;
        base.Hide();
      }
    }

    protected void OnTimer(object obj, EventArgs ea) {
      switch (taskbarState) {
        case TaskbarStates.appearing:
          // Grows until it reaches the stored height, then takes that height exactly.
          if (Height < hoehe) //Hoehe
            SetBounds(Left, Top - nIncrementShow, Width, Height + nIncrementShow);
          else {
            timer.Stop();
            SetBounds(WorkAreaRectangle.Right - Width, WorkAreaRectangle.Bottom - hoehe - 2, Width, hoehe);
            timer.Interval = nVisibleEvents;
            taskbarState = TaskbarStates.visible;
            timer.Start();
          }
          break;

        // The stay time is a single timer interval, after which the slide-out begins.
        case TaskbarStates.visible:
          timer.Stop();
          timer.Interval = nHideEvents;
          taskbarState = TaskbarStates.disappearing;
          timer.Start();
          break;

        case TaskbarStates.disappearing:
          // Each tick lowers the top and shrinks the height by the same step. With height 29 and a
          // 1-pixel step, the top reaches the work area bottom after 31 ticks, and the popup then
          // hides.
          if (Top < WorkAreaRectangle.Bottom)
            SetBounds(Left, Top + nIncrementHide, Width, Height - nIncrementHide);
          else Hide();
          break;
      }
    }
  }
}
