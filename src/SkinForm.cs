/*
 * Provides a base for borderless forms that can be dragged by any control passed to
 * addDragEventHandler. Mouse down records the grab point, mouse move shifts the form by the
 * cursor's change, and mouse up ends the drag and saves Left and Top to UserConfig if SavePosition
 * was set. UserConfig.Locked blocks the grab and the move. The class also wraps SetWindowPos to
 * send the window to the bottom or to topmost, and toggles WS_EX_TRANSPARENT for click-through.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace LiveBB {
	public class SkinForm : System.Windows.Forms.Form
	{
		private const int GWL_EXSTYLE = -20;
		private const int WS_EX_TOOLWINDOW = 0x00000080;
		private const int WS_EX_APPWINDOW  = 0x00040000;
		private const int WS_EX_TRANSPARENT = 0x20;
		
		private const uint SWP_NOSIZE     = 0x0001;
		private const uint SWP_NOMOVE     = 0x0002;
		private const uint SWP_NOACTIVATE = 0x0010;
		
		[DllImport("user32.dll")]
		private static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
		
		[DllImport("user32.dll")]
		public static extern int SetWindowLong(IntPtr window, int index, int value);

		[DllImport("user32.dll")]
		public static extern int GetWindowLong(IntPtr window, int index);
		
		#region Member
		/// <summary>
		/// Grab point at mouse down, relative to the control that was pressed.
		/// </summary>
		private int m_mouseX;
		private int m_mouseY;
		private bool savePosition = false;
		private bool m_mouseMove = false;
		#endregion

		#region Propertys
		public bool SavePosition {
			set { savePosition = value; }
		}
		public bool M_mouseMove {
			get { return m_mouseMove; }
		}
		#endregion
		
		/// <summary>
		/// Every skinned form starts borderless with the configured color and opacity, and the form
		/// itself is draggable.
		/// </summary>
		public SkinForm() {
			this.BackColor = BaseConfig.BackColor;
			this.Opacity = UserConfig.Opacity;
			this.ShowInTaskbar = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			addDragEventHandler(this);
		}

		public void addDragEventHandler(Control control) {
			control.MouseDown += new MouseEventHandler(allMouseDown);
			control.MouseUp   += new MouseEventHandler(allMouseUp);
			control.MouseMove += new MouseEventHandler(allMouseMove);
		}

		public void allMouseDown(object sender, MouseEventArgs e) {
			if(UserConfig.Locked)
				return;
			m_mouseMove = true;
			m_mouseX    = e.X;
			m_mouseY    = e.Y;
		}

		public void allMouseUp(object sender, MouseEventArgs e) {
			// The release ends a drag even when the form was locked during it.
			m_mouseMove = false;
			if(UserConfig.Locked)
				return;
			if(savePosition) {
				UserConfig.PosX = this.Left;
				UserConfig.PosY = this.Top;
				UserConfig.SaveConfigFile();  
			}
		}

		public void allMouseMove(object sender, MouseEventArgs e)	{
			if(UserConfig.Locked)
				return;
			if(m_mouseMove) {
				// The control moves with the form, so e.X minus the grab point is the distance
				// still to cover. Grabbed at 10 and now at 15, the form moves 5 pixels right.
				this.Left += e.X-m_mouseX;
				this.Top  += e.Y-m_mouseY;
			}
		}

		// Z-Position Functions
		public void setDesktopLocation() {
			this.Location = new Point(UserConfig.PosX, UserConfig.PosY);
		}
		public void setToDesktop() {
			// Handle 1 is the bottom of the z-order, so the widget sits behind other windows.
			SetWindowPos(this.Handle, 
				1, 
				0,
				0,
				0,
				0,
				SWP_NOSIZE     |
				SWP_NOMOVE     |
				SWP_NOACTIVATE );
		}
		public void setToTop() {
			// Handle -1 makes the window topmost.
			SetWindowPos(this.Handle, 
				-1, 
				0,
				0,
				0,
				0,
				SWP_NOSIZE     |
				SWP_NOMOVE     |
				SWP_NOACTIVATE );
		}

		// Click-Through Functions
		public void setClickThrough() {
			// Only WS_EX_TRANSPARENT is set or cleared, so other extended bits such as the
			// tool-window bit are kept.
			int iStyle = GetWindowLong(this.Handle, GWL_EXSTYLE);
			if(UserConfig.ClickThrough)
				SetWindowLong(this.Handle, GWL_EXSTYLE, (iStyle | WS_EX_TRANSPARENT));
			else
				SetWindowLong(this.Handle, GWL_EXSTYLE, (iStyle & ~WS_EX_TRANSPARENT));
		}
	}
}
