/*
 * Startup dialog that asks whether to import music files and lets the user choose which file types
 * to include: MP3, WMA, WAV and M4A. The constructor loads the saved type flags from the
 * UserSettingAccesser into four check boxes. It also builds the prompt from the display name of
 * the user's music folder. Any check box change re-evaluates whether the Yes button may be used,
 * which needs at least one type checked. Pressing Yes writes the check box states back through the
 * same accessor before the dialog closes with DialogResult.Yes; No closes it without saving
 * anything.
 */
#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;
using Zalnodor.DataManager;
using Zalnodor.Utility;

#endregion

namespace Zalnodor
{
    /// <summary>
    /// 起動時に楽曲ファイルの取り込みを確認するためのフォームです。
    /// </summary>
    public class ConfirmStartupFileImportForm : IxdavoForm
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userSetting">ユーザー設定情報</param>
        public ConfirmStartupFileImportForm(UserSettingAccesser userSetting)
        {
            this.InitializeComponent();

            // Kept so buttonYes_Click can save through the same accessor the settings were loaded
            // from.
            _userSetting = userSetting;

            this.Text = this.ProductName;
            this.pictureBoxSysIcon.Image = SystemIcons.Question.ToBitmap();

            UserSettingEnableFileType enableFile = userSetting.LoadFileSettingInfo();

            this.checkBoxFileTypeMP3.Checked = enableFile.EnableMP3;
            this.checkBoxFileTypeWMA.Checked = enableFile.EnableWMA;
            this.checkBoxFileTypeWAV.Checked = enableFile.EnableWAV;
            // Handlers are already attached by InitializeComponent, so each change of Checked here
            // fires CheckedChanged and re-evaluates the Yes button.
            this.checkBoxFileTypeM4A.Checked = enableFile.EnabelM4A;

            string displayName = ShellFolderUtility
                .GetDisplayNameOfSpecialFolder(ShellFolderUtility.SpecialFolderType.MyMusic);
            // If the music folder has no display name (null or empty), the personal folder's name
            // is shown instead.
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = ShellFolderUtility
                    .GetDisplayNameOfSpecialFolder(ShellFolderUtility.SpecialFolderType.Personal);
            }
            // The resolved folder name fills the placeholder in the localized confirmation text.
            this.labelMessage.Text = String.Format(Properties.Resources.String_Confirm_ScanHDDSong, displayName);

            // Needed even after the assignments above: if every saved flag is false, no check box
            // changes state, so no CheckedChanged event fires to disable Yes.
            this.OkButtonEnabled();
        }

        /// <summary>
        /// 破棄処理
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components may be null because nothing in this form assigns it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region イベント処理

        /// <summary>
        /// OKボタンのクリックイベント
        /// </summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="e">メソッドに渡すイベント引数</param>
        private void buttonYes_Click(object sender, EventArgs e)
        {
            // ファイルの検索設定を保存する
            UserSettingEnableFileType newEnableFile = new UserSettingEnableFileType();
            newEnableFile.EnableMP3 = this.checkBoxFileTypeMP3.Checked;
            newEnableFile.EnableWMA = this.checkBoxFileTypeWMA.Checked;
            newEnableFile.EnableWAV = this.checkBoxFileTypeWAV.Checked;
            newEnableFile.EnabelM4A = this.checkBoxFileTypeM4A.Checked;
            // Runs before the form closes with DialogResult.Yes, so the settings are stored only
            // when the user confirms.
            this._userSetting.SaveFileSettingInfo(newEnableFile);
        }

        /// <summary>
        /// ファイルタイプチェックボックスCheckedChangedイベント処理
        /// </summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="e">メソッドに渡すイベント引数</param>
        private void checkBoxFileType_CheckedChanged(object sender, EventArgs e)
        {
            this.OkButtonEnabled();
        }
        #endregion

        #region 内部メソッド
        /// <summary>
        /// OKボタン有効/無効設定
        /// </summary>
        private void OkButtonEnabled()
        {
            // Starts false and becomes true if any one box is checked. For example, only WAV
            // checked enables Yes, and all four unchecked disables it, so the user cannot confirm
            // with no type selected.
            bool bIsEnableExecute = false;

            if (this.checkBoxFileTypeMP3.Checked)
            {
                bIsEnableExecute = true;
            }
            if (this.checkBoxFileTypeWMA.Checked)
            {
                bIsEnableExecute = true;
            }
            if (this.checkBoxFileTypeWAV.Checked)
            {
                bIsEnableExecute = true;
            }
            if (this.checkBoxFileTypeM4A.Checked)
            {
                bIsEnableExecute = true;
            }

            this.buttonYes.Enabled = bIsEnableExecute;
        }

        #endregion

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(ConfirmStartupFileImportForm));
            this.buttonYes = new System.Windows.Forms.Button();
            this.buttonNo = new System.Windows.Forms.Button();
            this.pictureBoxSysIcon = new System.Windows.Forms.PictureBox();
            this.labelMessage = new System.Windows.Forms.Label();
            this.groupBoxImportFileType = new System.Windows.Forms.GroupBox();
            this.labelFileTypeAACDescription = new System.Windows.Forms.Label();
            this.labelFileTypeDescription = new System.Windows.Forms.Label();
            this.labelFileTypeWMADescription = new System.Windows.Forms.Label();
            this.labelFileTypeMP3Description = new System.Windows.Forms.Label();
            this.checkBoxFileTypeWAV = new System.Windows.Forms.CheckBox();
            this.checkBoxFileTypeMP3 = new System.Windows.Forms.CheckBox();
            this.checkBoxFileTypeM4A = new System.Windows.Forms.CheckBox();
            this.checkBoxFileTypeWMA = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSysIcon)).BeginInit();
            this.groupBoxImportFileType.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonYes
            //
            this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            resources.ApplyResources(this.buttonYes, "buttonYes");
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.UseVisualStyleBackColor = true;
            this.buttonYes.Click += new System.EventHandler(this.buttonYes_Click);
            // 
            // buttonNo
            //
            this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
            resources.ApplyResources(this.buttonNo, "buttonNo");
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.UseVisualStyleBackColor = true;
            // 
            // pictureBoxSysIcon
            //
            resources.ApplyResources(this.pictureBoxSysIcon, "pictureBoxSysIcon");
            this.pictureBoxSysIcon.Name = "pictureBoxSysIcon";
            this.pictureBoxSysIcon.TabStop = false;
            // 
            // labelMessage
            //
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // groupBoxImportFileType
            // 
            this.groupBoxImportFileType.Controls.Add(this.labelFileTypeAACDescription);
            this.groupBoxImportFileType.Controls.Add(this.labelFileTypeDescription);
            this.groupBoxImportFileType.Controls.Add(this.labelFileTypeWMADescription);
            this.groupBoxImportFileType.Controls.Add(this.labelFileTypeMP3Description);
            this.groupBoxImportFileType.Controls.Add(this.checkBoxFileTypeWAV);
            this.groupBoxImportFileType.Controls.Add(this.checkBoxFileTypeMP3);
            this.groupBoxImportFileType.Controls.Add(this.checkBoxFileTypeM4A);
            this.groupBoxImportFileType.Controls.Add(this.checkBoxFileTypeWMA);
            resources.ApplyResources(this.groupBoxImportFileType, "groupBoxImportFileType");
            this.groupBoxImportFileType.Name = "groupBoxImportFileType";
            this.groupBoxImportFileType.TabStop = false;
            //
            // labelFileTypeAACDescription
            //
            resources.ApplyResources(this.labelFileTypeAACDescription, "labelFileTypeAACDescription");
            this.labelFileTypeAACDescription.Name = "labelFileTypeAACDescription";
            // 
            // labelFileTypeDescription
            // 
            resources.ApplyResources(this.labelFileTypeDescription, "labelFileTypeDescription");
            this.labelFileTypeDescription.Name = "labelFileTypeDescription";
            // 
            // labelFileTypeWMADescription
            // 
            resources.ApplyResources(this.labelFileTypeWMADescription, "labelFileTypeWMADescription");
            this.labelFileTypeWMADescription.Name = "labelFileTypeWMADescription";
            // 
            // labelFileTypeMP3Description
            // 
            resources.ApplyResources(this.labelFileTypeMP3Description, "labelFileTypeMP3Description");
            this.labelFileTypeMP3Description.Name = "labelFileTypeMP3Description";
            // 
            // checkBoxFileTypeWAV
            // 
            resources.ApplyResources(this.checkBoxFileTypeWAV, "checkBoxFileTypeWAV");
            this.checkBoxFileTypeWAV.Name = "checkBoxFileTypeWAV";
            this.checkBoxFileTypeWAV.UseVisualStyleBackColor = true;
            this.checkBoxFileTypeWAV.CheckedChanged += new System.EventHandler(this.checkBoxFileType_CheckedChanged);
            // 
            // checkBoxFileTypeMP3
            // 
            resources.ApplyResources(this.checkBoxFileTypeMP3, "checkBoxFileTypeMP3");
            this.checkBoxFileTypeMP3.Name = "checkBoxFileTypeMP3";
            this.checkBoxFileTypeMP3.UseVisualStyleBackColor = true;
            this.checkBoxFileTypeMP3.CheckedChanged += new System.EventHandler(this.checkBoxFileType_CheckedChanged);
            // 
            // checkBoxFileTypeM4A
            // 
            resources.ApplyResources(this.checkBoxFileTypeM4A, "checkBoxFileTypeM4A");
            this.checkBoxFileTypeM4A.Name = "checkBoxFileTypeM4A";
            this.checkBoxFileTypeM4A.UseVisualStyleBackColor = true;
            this.checkBoxFileTypeM4A.CheckedChanged += new System.EventHandler(this.checkBoxFileType_CheckedChanged);
            // 
            // checkBoxFileTypeWMA
            // 
            resources.ApplyResources(this.checkBoxFileTypeWMA, "checkBoxFileTypeWMA");
            this.checkBoxFileTypeWMA.Name = "checkBoxFileTypeWMA";
            this.checkBoxFileTypeWMA.UseVisualStyleBackColor = true;
            this.checkBoxFileTypeWMA.CheckedChanged += new System.EventHandler(this.checkBoxFileType_CheckedChanged);
            // 
            // ConfirmStartupFileImportForm
            // 
            this.AcceptButton = this.buttonYes;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.buttonNo;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxImportFileType);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.pictureBoxSysIcon);
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.buttonYes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmStartupFileImportForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSysIcon)).EndInit();
            this.groupBoxImportFileType.ResumeLayout(false);
            this.groupBoxImportFileType.PerformLayout();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// ユーザー設定アクセスクラス (ファイル検索用)
        /// </summary>
        private UserSettingAccesser _userSetting;
        #endregion
        #region コントロール
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonYes;
        private System.Windows.Forms.Button buttonNo;
        private System.Windows.Forms.PictureBox pictureBoxSysIcon;
        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.GroupBox groupBoxImportFileType;
        private System.Windows.Forms.Label labelFileTypeAACDescription;
        private System.Windows.Forms.Label labelFileTypeDescription;
        private System.Windows.Forms.Label labelFileTypeWMADescription;
        private System.Windows.Forms.Label labelFileTypeMP3Description;
        /// <summary>
        /// All four check boxes share checkBoxFileType_CheckedChanged, so adding a type means
        /// wiring its box to that handler and adding it to OkButtonEnabled.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxFileTypeWAV;
        private System.Windows.Forms.CheckBox checkBoxFileTypeMP3;
        private System.Windows.Forms.CheckBox checkBoxFileTypeM4A;
        private System.Windows.Forms.CheckBox checkBoxFileTypeWMA;
        #endregion
    }
}
