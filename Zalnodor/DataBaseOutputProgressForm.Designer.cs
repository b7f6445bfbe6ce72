namespace Zalnodor
{
	partial class DataBaseOutputProgressForm
	{
		private System.ComponentModel.IContainer components = null;
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataBaseOutputProgressForm));
			labelMessage = new System.Windows.Forms.Label();
			progressBarCratingDataBase = new System.Windows.Forms.ProgressBar();
			buttonCancel = new System.Windows.Forms.Button();
			labelFileName = new System.Windows.Forms.Label();
			SuspendLayout();
			//
			// labelMessage
			//
			resources.ApplyResources(labelMessage, "labelMessage");
			labelMessage.Name = "labelMessage";
			//
			// progressBarCratingDataBase
			//
			resources.ApplyResources(progressBarCratingDataBase, "progressBarCratingDataBase");
			progressBarCratingDataBase.Name = "progressBarCratingDataBase";
			//
			// buttonCancel
			//
			resources.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
			//
			// labelFileName
			//
			resources.ApplyResources(labelFileName, "labelFileName");
			labelFileName.Name = "labelFileName";
			//
			// DataBaseOutputProgressForm
			//
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			CancelButton = buttonCancel;
			resources.ApplyResources(this, "$this");
			ControlBox = false;
			Controls.Add(labelFileName);
			Controls.Add(buttonCancel);
			Controls.Add(progressBarCratingDataBase);
			Controls.Add(labelMessage);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DataBaseOutputProgressForm";
			ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}

		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.ProgressBar progressBarCratingDataBase;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelFileName;
	}
}
