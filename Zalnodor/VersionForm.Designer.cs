namespace Zalnodor
{
    partial class VersionForm
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button okButton;
        private System.Diagnostics.Process process1;
        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.PictureBox pictureBoxAmgLogo;
        private System.Windows.Forms.PictureBox pictureBox1;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VersionForm));
            okButton = new System.Windows.Forms.Button();
            process1 = new System.Diagnostics.Process();
            labelCopyright = new System.Windows.Forms.Label();
            labelVersion = new System.Windows.Forms.Label();
            pictureBoxAmgLogo = new System.Windows.Forms.PictureBox();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)pictureBoxAmgLogo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(okButton, "okButton");
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Name = "okButton";
            okButton.UseVisualStyleBackColor = true;
            // 
            // process1
            // 
            process1.StartInfo.Domain = "";
            process1.StartInfo.LoadUserProfile = false;
            process1.StartInfo.Password = null;
            process1.StartInfo.StandardErrorEncoding = null;
            process1.StartInfo.StandardOutputEncoding = null;
            process1.StartInfo.UserName = "";
            process1.SynchronizingObject = this;
            // 
            // labelCopyright
            // 
            resources.ApplyResources(labelCopyright, "labelCopyright");
            labelCopyright.BackColor = System.Drawing.Color.Transparent;
            labelCopyright.ForeColor = System.Drawing.Color.White;
            labelCopyright.Name = "labelCopyright";
            // 
            // labelVersion
            // 
            resources.ApplyResources(labelVersion, "labelVersion");
            labelVersion.BackColor = System.Drawing.Color.Transparent;
            labelVersion.ForeColor = System.Drawing.Color.White;
            labelVersion.Name = "labelVersion";
            // 
            // pictureBoxAmgLogo
            // 
            pictureBoxAmgLogo.Image = Zalnodor.Properties.Resources.garnelia_logo;
            resources.ApplyResources(pictureBoxAmgLogo, "pictureBoxAmgLogo");
            pictureBoxAmgLogo.Name = "pictureBoxAmgLogo";
            pictureBoxAmgLogo.TabStop = false;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Zalnodor.Properties.Resources.garnelia_CopyrightStatements;
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // VersionForm
            // 
            AcceptButton = okButton;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            CancelButton = okButton;
            Controls.Add(pictureBox1);
            Controls.Add(pictureBoxAmgLogo);
            Controls.Add(labelCopyright);
            Controls.Add(labelVersion);
            Controls.Add(okButton);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VersionForm";
            ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)pictureBoxAmgLogo).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

    }
}
