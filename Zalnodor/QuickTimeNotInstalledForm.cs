/*
 * Shows a warning dialog whose only exit reports, through DialogResult, whether the checkbox was
 * ticked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zalnodor
{
    /// <summary>
    /// QuickTime을 설치하지 않았을 때 표시되는 알림 폼 클래스
    /// </summary>
    public partial class QuickTimeNotInstalledForm : Zalnodor.Controls.IxdavoForm
    {
        /// <summary>Quick time not installed form</summary>
        public QuickTimeNotInstalledForm()
        {
            InitializeComponent();
        }

        private void QuickTimeNotInstalledForm_Load(object sender, EventArgs e)
        {
            // The warning icon comes from the system icons when the form loads.
            systemIcon.Image = SystemIcons.Warning.ToBitmap();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Returns OK when the box is checked and Cancel otherwise. The control box is hidden
            // and Escape maps to this button, so this handler decides every result.
            if (checkBox_NotDisplayAfterChecked.Checked.Equals(true))
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }

            this.Close();
        }
    }
}
