/*
 * Shows a small password prompt. Enter in the masked box stores UserConfig.getMD5Hash of the typed
 * text in UserConfig.PWHash and closes the form; closing it any other way leaves PWHash unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LiveBB
{
	public class PasswortForm : SkinForm
	{
		private System.Windows.Forms.TextBox textBoxPasword;
		private System.Windows.Forms.Label labelPasswort;

		public PasswortForm()
		{
			InitializeComponent();
			
			// set Colors
			labelPasswort.ForeColor = BaseConfig.ForeColor;
			this.BackColor = BaseConfig.BackColor;
		}

		private void InitializeComponent() {
			this.labelPasswort      = new System.Windows.Forms.Label();
			this.textBoxPasword     = new System.Windows.Forms.TextBox();

			this.SuspendLayout();
			//
			// labelPasswort
			//
			this.labelPasswort.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelPasswort.Location = new System.Drawing.Point(8, 10);
			this.labelPasswort.Name = "labelPassword";
			this.labelPasswort.Size = new System.Drawing.Size(64, 16);
			this.labelPasswort.TabIndex = 0;
			this.labelPasswort.Text = Texts.PreferencesPassword;
			
			//
			// textBoxPasword
			//
			this.textBoxPasword.Location = new System.Drawing.Point(72, 7);
			this.textBoxPasword.Name = "textBoxPasword";
			this.textBoxPasword.PasswordChar = '*';
			this.textBoxPasword.Size = new System.Drawing.Size(192, 20);
			this.textBoxPasword.TabIndex = 1;
			this.textBoxPasword.Text = "";
			this.textBoxPasword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPaswordKeyPress);
		
			//
			// password
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 37);
			this.Controls.Add(this.textBoxPasword);
			this.Controls.Add(this.labelPasswort);
			this.Name = "Password";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Texts.PreferencesPassword;
			
			this.ResumeLayout(false);
		}


		private void textBoxPaswordKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			if(e.KeyChar == '\r') {
				UserConfig.PWHash = UserConfig.getMD5Hash(textBoxPasword.Text);
				this.Close();
			}
		}
	}
}
