namespace  Zalnodor
{
	partial class SelectIconForm
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectIconForm));
			this.pictureBoxTargetIcon = new System.Windows.Forms.PictureBox();
			this.buttonSelecticon = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.openFileDialogSelectIcon = new System.Windows.Forms.OpenFileDialog();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.iconSelector = new Zalnodor.Controls.IxdavoIconSelector();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxTargetIcon)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBoxTargetIcon
			// 
			resources.ApplyResources(this.pictureBoxTargetIcon, "pictureBoxTargetIcon");
			this.pictureBoxTargetIcon.BackColor = System.Drawing.SystemColors.Control;
			this.pictureBoxTargetIcon.Name = "pictureBoxTargetIcon";
			this.pictureBoxTargetIcon.TabStop = false;
			// 
			// buttonSelecticon
			// 
			resources.ApplyResources(this.buttonSelecticon, "buttonSelecticon");
			this.buttonSelecticon.Name = "buttonSelecticon";
			this.buttonSelecticon.UseVisualStyleBackColor = true;
			this.buttonSelecticon.Click += new System.EventHandler(this.buttonSelecticon_Click);
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.pictureBoxTargetIcon);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// iconSelector
			// 
			resources.ApplyResources(this.iconSelector, "iconSelector");
			this.iconSelector.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.iconSelector.FormattingEnabled = true;
			this.iconSelector.IconImageList = null;
			this.iconSelector.MinimumSize = new System.Drawing.Size(4, 60);
			this.iconSelector.MultiColumn = true;
			this.iconSelector.Name = "iconSelector";
			// 
			// SelectIconForm
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this.buttonCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.iconSelector);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonSelecticon);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectIconForm";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxTargetIcon)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.PictureBox pictureBoxTargetIcon;
        private System.Windows.Forms.Button buttonSelecticon;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.OpenFileDialog openFileDialogSelectIcon;
        private Zalnodor.Controls.IxdavoIconSelector iconSelector;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
	}
}
