namespace Zalnodor
{
    partial class QuickTimeNotInstalledForm
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox systemIcon;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.CheckBox checkBox_NotDisplayAfterChecked;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickTimeNotInstalledForm));
            systemIcon = new System.Windows.Forms.PictureBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            buttonOk = new System.Windows.Forms.Button();
            checkBox_NotDisplayAfterChecked = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)systemIcon).BeginInit();
            SuspendLayout();
            // 
            // systemIcon
            // 
            resources.ApplyResources(systemIcon, "systemIcon");
            systemIcon.Name = "systemIcon";
            systemIcon.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // buttonOk
            // 
            buttonOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += new System.EventHandler(buttonOk_Click);
            // 
            // checkBox_NotDisplayAfterChecked
            // 
            resources.ApplyResources(checkBox_NotDisplayAfterChecked, "checkBox_NotDisplayAfterChecked");
            checkBox_NotDisplayAfterChecked.Name = "checkBox_NotDisplayAfterChecked";
            checkBox_NotDisplayAfterChecked.UseVisualStyleBackColor = true;
            // 
            // QuickTimeNotInstalledForm
            // 
            AcceptButton = buttonOk;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            CancelButton = buttonOk;
            resources.ApplyResources(this, "$this");
            ControlBox = false;
            Controls.Add(checkBox_NotDisplayAfterChecked);
            Controls.Add(buttonOk);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(systemIcon);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Name = "QuickTimeNotInstalledForm";
            ShowInTaskbar = false;
            Load += new System.EventHandler(QuickTimeNotInstalledForm_Load);
            ((System.ComponentModel.ISupportInitialize)systemIcon).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

    }
}
