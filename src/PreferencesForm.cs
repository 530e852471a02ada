/*
 * A preferences dialog that fills its controls from UserConfig. Opacity, autostart, favourites
 * flag and nickname are written back to UserConfig as soon as their controls change. The
 * favourites text and browser are taken only on OK, and only after UserConfig.CheckFavorites
 * accepts the favourites. OK then updates the autostart registry entry, saves the config file,
 * closes the dialog and asks the owning MainForm to resize and refresh. The password button hides
 * this form while a PasswortForm runs modally, then shows the resulting hash.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace LiveBB {
  public class PreferencesForm : SkinForm {

    private System.Windows.Forms.Button buttonChangePW;
    private System.Windows.Forms.TextBox textBoxFavorites;
    private System.Windows.Forms.Label labelAutostart;
    private System.Windows.Forms.Label labelPWHash;
    private System.Windows.Forms.TextBox textBoxNickname;
    private System.Windows.Forms.Label labelTransparency;
    private System.Windows.Forms.Label labelPreferences;
    private System.Windows.Forms.Label labelNickname;
    private System.Windows.Forms.CheckBox checkBoxAutostart;
    private System.Windows.Forms.TrackBar trackBarOpacity;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.TextBox textBoxPWHash;
    private System.Windows.Forms.CheckBox checkBoxFavorites;
    private System.Windows.Forms.Label labelFavorites;
    private System.Windows.Forms.Label labelBrowser;
    private System.Windows.Forms.TextBox textBoxBrowser;
    private MainForm mainForm;
    /// <summary>
    /// Captured before the constructor runs. The nickname box updates UserConfig live, so
    /// setAutostart needs this value to remove an entry made under the old name.
    /// </summary>
    private string openedNickname = UserConfig.Nickname;

    public PreferencesForm(MainForm ownerForm) {
      InitializeComponent();
      mainForm = ownerForm;

      // The value must fall in the track bar's 10–100 range or the assignment throws. Setting it
      // also raises ValueChanged, which applies the opacity to this form.
      trackBarOpacity.Value = (int)Math.Round(UserConfig.Opacity * 100);
      checkBoxAutostart.Checked = UserConfig.Autostart;
      checkBoxFavorites.Checked = UserConfig.EnableFavs;
      textBoxNickname.Text = UserConfig.Nickname;
      textBoxPWHash.Text = UserConfig.PWHash;
      textBoxFavorites.Text = UserConfig.Favorites;
      textBoxBrowser.Text = UserConfig.Browser;

      buttonChangePW.ForeColor = BaseConfig.ForeColor;
      labelTransparency.ForeColor = BaseConfig.ForeColor;
      labelAutostart.ForeColor = BaseConfig.ForeColor;
      labelPWHash.ForeColor = BaseConfig.ForeColor;
      labelPreferences.ForeColor = BaseConfig.ForeColor;
      labelNickname.ForeColor = BaseConfig.ForeColor;
      trackBarOpacity.ForeColor = BaseConfig.ForeColor;
      buttonOK.ForeColor = BaseConfig.ForeColor;
      labelFavorites.ForeColor = BaseConfig.ForeColor;
      labelBrowser.ForeColor = BaseConfig.ForeColor;
    }

    // Allgemeine Initialisierungsroutine
    private void InitializeComponent() {
      this.labelFavorites = new System.Windows.Forms.Label();
      this.checkBoxFavorites = new System.Windows.Forms.CheckBox();
      this.textBoxPWHash = new System.Windows.Forms.TextBox();
      this.buttonOK = new System.Windows.Forms.Button();
      this.trackBarOpacity = new System.Windows.Forms.TrackBar();
      this.checkBoxAutostart = new System.Windows.Forms.CheckBox();
      this.labelNickname = new System.Windows.Forms.Label();
      this.labelPreferences = new System.Windows.Forms.Label();
      this.labelTransparency = new System.Windows.Forms.Label();
      this.textBoxNickname = new System.Windows.Forms.TextBox();
      this.labelPWHash = new System.Windows.Forms.Label();
      this.labelAutostart = new System.Windows.Forms.Label();
      this.textBoxFavorites = new System.Windows.Forms.TextBox();
      this.buttonChangePW = new System.Windows.Forms.Button();
      this.labelBrowser = new System.Windows.Forms.Label();
      this.textBoxBrowser = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarOpacity)).BeginInit();
      this.SuspendLayout();
      // 
      // labelPreferences
      // 
      this.labelPreferences.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelPreferences.Location = new System.Drawing.Point(136, 6);
      this.labelPreferences.Name = "labelPreferences";
      this.labelPreferences.Size = new System.Drawing.Size(96, 16);
      this.labelPreferences.TabIndex = 4;
      this.labelPreferences.Text = Texts.PreferencesTitle;
      // 
      // labelTransparency
      // 
      this.labelTransparency.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelTransparency.Location = new System.Drawing.Point(8, 40);
      this.labelTransparency.Name = "labelTransparency";
      this.labelTransparency.Size = new System.Drawing.Size(296, 16);
      this.labelTransparency.TabIndex = 2;
      this.labelTransparency.Text = Texts.PreferencesTransparency;
      // 
      // trackBarOpacity
      // 
      this.trackBarOpacity.Location = new System.Drawing.Point(72, 56);
      this.trackBarOpacity.Minimum = 10;
      this.trackBarOpacity.Name = "trackBarOpacity";
      this.trackBarOpacity.Size = new System.Drawing.Size(256, 42);
      this.trackBarOpacity.TabIndex = 1;
      this.trackBarOpacity.TickFrequency = 10;
      this.trackBarOpacity.Maximum = 100;
      this.trackBarOpacity.Value = 40;
      this.trackBarOpacity.ValueChanged += new System.EventHandler(this.TrackBarOpacityValueChanged);
      // 
      // labelAutostart
      // 
      this.labelAutostart.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelAutostart.Location = new System.Drawing.Point(8, 96);
      this.labelAutostart.Name = "labelAutostart";
      this.labelAutostart.Size = new System.Drawing.Size(64, 16);
      this.labelAutostart.TabIndex = 13;
      this.labelAutostart.Text = Texts.PreferencesAutostart;
      // 
      // checkBoxAutostart
      // 
      this.checkBoxAutostart.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkBoxAutostart.Location = new System.Drawing.Point(80, 96);
      this.checkBoxAutostart.Name = "checkBoxAutostart";
      this.checkBoxAutostart.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.checkBoxAutostart.Size = new System.Drawing.Size(16, 16);
      this.checkBoxAutostart.TabIndex = 0;
      this.checkBoxAutostart.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.checkBoxAutostart.CheckStateChanged += new System.EventHandler(this.CheckBoxAutostartCheckStateChanged);
      // 
      // labelNickname
      // 
      this.labelNickname.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelNickname.Location = new System.Drawing.Point(8, 127);
      this.labelNickname.Name = "labelNickname";
      this.labelNickname.Size = new System.Drawing.Size(64, 16);
      this.labelNickname.TabIndex = 6;
      this.labelNickname.Text = Texts.PreferencesNickname;
      // 
      // textBoxNickname
      // 
      this.textBoxNickname.Location = new System.Drawing.Point(80, 126);
      this.textBoxNickname.Name = "textBoxNickname";
      this.textBoxNickname.Size = new System.Drawing.Size(144, 20);
      this.textBoxNickname.TabIndex = 7;
      this.textBoxNickname.Text = "nickname";
      this.textBoxNickname.TextChanged += new System.EventHandler(this.TextBoxNicknameTextChanged);
      // 
      // buttonChangePW
      // 
      this.buttonChangePW.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.buttonChangePW.Location = new System.Drawing.Point(232, 125);
      this.buttonChangePW.Name = "buttonChangePW";
      this.buttonChangePW.Size = new System.Drawing.Size(88, 24);
      this.buttonChangePW.TabIndex = 8;
      this.buttonChangePW.Text = Texts.PreferencesPassword;
      this.buttonChangePW.Click += new System.EventHandler(this.ButtonChangePWClick);
      // 
      // labelPWHash
      // 
      this.labelPWHash.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelPWHash.Location = new System.Drawing.Point(8, 157);
      this.labelPWHash.Name = "labelPWHash";
      this.labelPWHash.Size = new System.Drawing.Size(88, 16);
      this.labelPWHash.TabIndex = 5;
      this.labelPWHash.Text = Texts.PreferencesPasswordHash;
      // 
      // textBoxPWHash
      // 
      this.textBoxPWHash.Location = new System.Drawing.Point(80, 156);
      this.textBoxPWHash.Name = "textBoxPWHash";
      this.textBoxPWHash.ReadOnly = true;
      this.textBoxPWHash.Size = new System.Drawing.Size(240, 20);
      this.textBoxPWHash.TabIndex = 12;
      this.textBoxPWHash.Text = "12345678901234567890123456789012";
      this.textBoxPWHash.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // labelFavorites
      // 
      this.labelFavorites.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelFavorites.Location = new System.Drawing.Point(8, 187);
      this.labelFavorites.Name = "labelFavorites";
      this.labelFavorites.Size = new System.Drawing.Size(64, 16);
      this.labelFavorites.TabIndex = 14;
      this.labelFavorites.Text = Texts.Favorites;
      // 
      // checkBoxFavorites
      // 
      this.checkBoxFavorites.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkBoxFavorites.Location = new System.Drawing.Point(80, 187);
      this.checkBoxFavorites.Name = "checkBoxFavorites";
      this.checkBoxFavorites.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.checkBoxFavorites.Size = new System.Drawing.Size(16, 16);
      this.checkBoxFavorites.TabIndex = 15;
      this.checkBoxFavorites.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.checkBoxFavorites.CheckStateChanged += new System.EventHandler(this.checkBoxFavoritesCheckStateChanged);
      // 
      // textBoxFavorites
      // 
      this.textBoxFavorites.Location = new System.Drawing.Point(104, 186);
      this.textBoxFavorites.Name = "textBoxFavorites";
      this.textBoxFavorites.Size = new System.Drawing.Size(216, 20);
      this.textBoxFavorites.TabIndex = 16;
      this.textBoxFavorites.Text = "";
      ToolTip ptool = new ToolTip();
      ptool.SetToolTip(this.textBoxFavorites, Texts.PreferencesFavoritesTooltip);
      // 
      // labelBrowser
      // 
      this.labelBrowser.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelBrowser.Location = new System.Drawing.Point(8, 217);
      this.labelBrowser.Name = "labelBrowser";
      this.labelBrowser.Size = new System.Drawing.Size(64, 16);
      this.labelBrowser.TabIndex = 17;
      this.labelBrowser.Text = Texts.PreferencesBrowser;
      // 
      // textBoxBrowser
      // 
      this.textBoxBrowser.Location = new System.Drawing.Point(80, 216);
      this.textBoxBrowser.Name = "textBoxBrowser";
      this.textBoxBrowser.Size = new System.Drawing.Size(240, 20);
      this.textBoxBrowser.TabIndex = 18;
      this.textBoxBrowser.Text = "";
      ptool.SetToolTip(this.textBoxBrowser, Texts.PreferencesBrowserTooltip);
      // 
      // buttonOK
      // 
      this.buttonOK.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.buttonOK.Location = new System.Drawing.Point(144, 266);
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.Size = new System.Drawing.Size(56, 24);
      this.buttonOK.TabIndex = 9;
      this.buttonOK.Text = Texts.PreferencesOK;
      this.buttonOK.Click += new System.EventHandler(this.ButtonOKClick);
      // 
      // PreferencesForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(328, 295);
      this.Controls.Add(this.textBoxBrowser);
      this.Controls.Add(this.labelBrowser);
      this.Controls.Add(this.textBoxFavorites);
      this.Controls.Add(this.checkBoxFavorites);
      this.Controls.Add(this.labelFavorites);
      this.Controls.Add(this.labelAutostart);
      this.Controls.Add(this.checkBoxAutostart);
      this.Controls.Add(this.labelPreferences);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.buttonChangePW);
      this.Controls.Add(this.textBoxNickname);
      this.Controls.Add(this.labelNickname);
      this.Controls.Add(this.textBoxPWHash);
      this.Controls.Add(this.labelPWHash);
      this.Controls.Add(this.trackBarOpacity);
      this.Controls.Add(this.labelTransparency);
      this.Name = "Preferences";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = Texts.PreferencesTitle;
      ((System.ComponentModel.ISupportInitialize)(this.trackBarOpacity)).EndInit();
      this.ResumeLayout(false);

    }

    #region Form und Control Events

    void TrackBarOpacityValueChanged(object sender, System.EventArgs e) {
      // Track bar values 10–100 become 0.1–1.0. Assigning the form's own Opacity previews the
      // change live.
      UserConfig.Opacity = Opacity = ((double)trackBarOpacity.Value / 100);
    }

    void ButtonOKClick(object sender, System.EventArgs e) {
      // If the check fails, the message is shown and the form stays open. The browser, registry
      // and config file are then left untouched.
      if (UserConfig.CheckFavorites(textBoxFavorites.Text)) { 
        UserConfig.Favorites = textBoxFavorites.Text;
      }
      else {
        MessageBox.Show(Texts.PreferencesErrorFavorites);
        return;
      }
      UserConfig.Browser = textBoxBrowser.Text;
      // setAutostart catches its own errors, so saving still happens if the registry cannot be
      // reached.
      setAutostart();
      UserConfig.SaveConfigFile();
      // The form is closed before the main window is resized and refreshed.
      this.Close();
      mainForm.resizeWindow();
      mainForm.refreshData();
    }

    void ButtonChangePWClick(object sender, System.EventArgs e) {
      Hide();
      PasswortForm form = new PasswortForm();
      form.ShowDialog();
      form.Dispose();
      // PasswortForm may have changed UserConfig.PWHash, so the box is read back after the dialog
      // closes.
      textBoxPWHash.Text = UserConfig.PWHash;
      Show();
    }

    void CheckBoxAutostartCheckStateChanged(object sender, System.EventArgs e) {
      UserConfig.Autostart = checkBoxAutostart.Checked;
    }

    void TextBoxNicknameTextChanged(object sender, System.EventArgs e) {
      UserConfig.Nickname = textBoxNickname.Text;
    }

    /// <summary>
    /// The Run entry name is Title plus nickname, so any old entry under the current name, or under
    /// the name the form opened with, is removed first and written again only when autostart is on.
    /// </summary>
    private void setAutostart() {
      try {
        // If the key cannot be opened, rkey is null and the next line throws into the catch block.
        RegistryKey rkey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
        string[] keys = rkey.GetValueNames();
        // The names are first copied into an array, so deleting values inside the loop does not
        // disturb it.
        foreach (string key in keys) {
          if (key.Equals(BaseConfig.Title + UserConfig.Nickname) || key.Equals(BaseConfig.Title + openedNickname))
            rkey.DeleteValue(key);
        }

        if (UserConfig.Autostart) {
          // The value is the path of the running executable.
          rkey.SetValue(BaseConfig.Title + UserConfig.Nickname, Application.ExecutablePath);
        }

        rkey.Close();

      }
      catch (Exception ex) {
        MessageBox.Show("Could not access Registry: " + ex.Message);
      }
    }

    #endregion

    /// <summary>
    /// Like the other check box, this writes to UserConfig immediately, not on OK.
    /// </summary>
    void checkBoxFavoritesCheckStateChanged(object sender, System.EventArgs e) {
      UserConfig.EnableFavs = checkBoxFavorites.Checked;
    }
  }
}
