namespace Zalnodor
{
    partial class ConfirmOverwiteForm
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBoxSysIcon;
        private System.Windows.Forms.Label labelConfirmMessage;
        private System.Windows.Forms.Label labelOverwriteObject;
        private System.Windows.Forms.Button buttonYes;
        private System.Windows.Forms.Button buttonAllYes;
        private System.Windows.Forms.Button buttonLatestOverwite;
        private System.Windows.Forms.Button buttonNo;
        private System.Windows.Forms.Button buttonAllNo;
        private System.Windows.Forms.Button buttonCancel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmOverwiteForm));
            pictureBoxSysIcon = new System.Windows.Forms.PictureBox();
            labelConfirmMessage = new System.Windows.Forms.Label();
            labelOverwriteObject = new System.Windows.Forms.Label();
            buttonYes = new System.Windows.Forms.Button();
            buttonAllYes = new System.Windows.Forms.Button();
            buttonLatestOverwite = new System.Windows.Forms.Button();
            buttonNo = new System.Windows.Forms.Button();
            buttonAllNo = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)pictureBoxSysIcon).BeginInit();
            SuspendLayout();
            // 
            // pictureBoxSysIcon
            // 
            resources.ApplyResources(pictureBoxSysIcon, "pictureBoxSysIcon");
            pictureBoxSysIcon.Name = "pictureBoxSysIcon";
            pictureBoxSysIcon.TabStop = false;
            // 
            // labelConfirmMessage
            // 
            resources.ApplyResources(labelConfirmMessage, "labelConfirmMessage");
            labelConfirmMessage.Name = "labelConfirmMessage";
            // 
            // labelOverwriteObject
            // 
            resources.ApplyResources(labelOverwriteObject, "labelOverwriteObject");
            labelOverwriteObject.MaximumSize = new System.Drawing.Size(520, 0);
            labelOverwriteObject.Name = "labelOverwriteObject";
            // 
            // buttonYes
            // 
            resources.ApplyResources(buttonYes, "buttonYes");
            buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            buttonYes.Name = "buttonYes";
            buttonYes.UseVisualStyleBackColor = true;
            buttonYes.Click += new System.EventHandler(buttonYes_Click);
            // 
            // buttonAllYes
            // 
            resources.ApplyResources(buttonAllYes, "buttonAllYes");
            buttonAllYes.Name = "buttonAllYes";
            buttonAllYes.UseVisualStyleBackColor = true;
            buttonAllYes.Click += new System.EventHandler(buttonAllYes_Click);
            // 
            // buttonLatestOverwite
            // 
            resources.ApplyResources(buttonLatestOverwite, "buttonLatestOverwite");
            buttonLatestOverwite.Name = "buttonLatestOverwite";
            buttonLatestOverwite.UseVisualStyleBackColor = true;
            buttonLatestOverwite.Click += new System.EventHandler(buttonbuttonLatestOverwite_Click);
            // 
            // buttonNo
            // 
            resources.ApplyResources(buttonNo, "buttonNo");
            buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
            buttonNo.Name = "buttonNo";
            buttonNo.UseVisualStyleBackColor = true;
            buttonNo.Click += new System.EventHandler(buttonNo_Click);
            // 
            // buttonAllNo
            // 
            resources.ApplyResources(buttonAllNo, "buttonAllNo");
            buttonAllNo.Name = "buttonAllNo";
            buttonAllNo.UseVisualStyleBackColor = true;
            buttonAllNo.Click += new System.EventHandler(buttonAllNo_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // ConfirmOverwiteForm
            // 
            AcceptButton = buttonYes;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            CancelButton = buttonCancel;
            resources.ApplyResources(this, "$this");
            Controls.Add(buttonCancel);
            Controls.Add(buttonAllNo);
            Controls.Add(buttonNo);
            Controls.Add(buttonLatestOverwite);
            Controls.Add(buttonAllYes);
            Controls.Add(buttonYes);
            Controls.Add(labelOverwriteObject);
            Controls.Add(labelConfirmMessage);
            Controls.Add(pictureBoxSysIcon);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConfirmOverwiteForm";
            ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)pictureBoxSysIcon).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

    }
}
