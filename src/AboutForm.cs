/*
 * Builds a fixed, centered dialog of three labels and a link label. Clicking the link passes the
 * link label's text to MainForm.openLink.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace LiveBB
{
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.Label labelCopyright;
		private System.Windows.Forms.LinkLabel linkLabel1;

		/// <summary>
		/// Used both for the client width and for the two top labels, so their centered text is
		/// centered in the window.
		/// </summary>
		private int windowWidth = 245;

		public AboutForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent() {
			this.labelName = new System.Windows.Forms.Label();
			this.labelText = new System.Windows.Forms.Label();
			this.labelCopyright = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			
			this.SuspendLayout();
			
			//
			// labelName
			//
			this.labelName.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.labelName.Location = new System.Drawing.Point(0, 6);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(windowWidth, 16);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "LiveBB";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			
			//
			// labelText
			//
			this.labelText.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.labelText.Location = new System.Drawing.Point(0, 26);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(windowWidth, 16);
			this.labelText.TabIndex = 1;
			this.labelText.Text = "Desktop-Tool for Bulletin Boards";
			this.labelText.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			
			//
			// labelCopyright
			//
			this.labelCopyright.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this.labelCopyright.Location = new System.Drawing.Point(4, 56);
			this.labelCopyright.Name = "labelCopyright";
			this.labelCopyright.Size = new System.Drawing.Size(99, 16);
			this.labelCopyright.TabIndex = 2;
			this.labelCopyright.Text = "Copyright (C) 2007";
			this.labelCopyright.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			
			//
			// linkLabel1
			//
			this.linkLabel1.Location = new System.Drawing.Point(100, 56);
			this.linkLabel1.Size = new System.Drawing.Size(100, 16);
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.VisitedLinkColor = System.Drawing.Color.Blue;
			this.linkLabel1.LinkColor = System.Drawing.Color.Blue;
			this.linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabel1.TabIndex = 3;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			this.linkLabel1.Text = "http://project.example";
			
			//
			// About
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.labelCopyright);
			this.Controls.Add(this.linkLabel1);
			this.Name = "About";
			this.ClientSize = new System.Drawing.Size(windowWidth, 80);
			this.Icon = new System.Drawing.Icon(BaseConfig.ImagePath+"icon.ico");
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Texts.MenuAbout;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ResumeLayout(false);
			
		}


		#region Event Handling

		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the link label's own text, so that text must stay a complete URL that can be
			// launched.
			MainForm.openLink(linkLabel1.Text);
		}
		#endregion

	}
}
