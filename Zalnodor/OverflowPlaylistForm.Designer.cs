namespace Zalnodor
{
    partial class OverflowPlaylistForm
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListBox listBoxPlaylistName;
        private System.Windows.Forms.Button buttonOk;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OverflowPlaylistForm));
            listBoxPlaylistName = new System.Windows.Forms.ListBox();
            buttonOk = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // listBoxPlaylistName
            // 
            listBoxPlaylistName.FormattingEnabled = true;
            resources.ApplyResources(listBoxPlaylistName, "listBoxPlaylistName");
            listBoxPlaylistName.Name = "listBoxPlaylistName";
            // 
            // buttonOk
            // 
            buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += new System.EventHandler(buttonOk_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // OverflowPlaylistForm
            // 
            AcceptButton = buttonOk;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            CancelButton = buttonCancel;
            resources.ApplyResources(this, "$this");
            Controls.Add(buttonCancel);
            Controls.Add(buttonOk);
            Controls.Add(listBoxPlaylistName);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OverflowPlaylistForm";
            ShowInTaskbar = false;
            Load += new System.EventHandler(OverflowPlaylistForm_Load);
            ResumeLayout(false);

        }

        #endregion

    }
}
