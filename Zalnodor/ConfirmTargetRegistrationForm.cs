/*
 * A modal Yes/No dialog whose two radio buttons choose an operation mode. On construction it takes
 * the product name as its title, shows the system question icon and checks the first option. After
 * ShowDialog returns, the caller reads OperationMode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;

namespace Zalnodor {
    public partial class ConfirmTargetRegistrationForm : IxdavoForm {
        public ConfirmTargetRegistrationForm() {
            InitializeComponent();
            this.InitializeControl();
        }

        private void buttonYes_Click(object sender, EventArgs e) {
        }

        private void buttonNo_Click(object sender, EventArgs e) {

        }

        private void InitializeControl() {
            this.Text = ProductName;
            this.pictureBoxSysIcon.Image = SystemIcons.Question.ToBitmap();
            this.radioButtonResisterTarget.Checked = true;
        }

        #region プロパティ
        public ConfirmNewTargetOperationMode OperationMode {
            get {
                // Any state other than the register button being checked maps to the database-only
                // mode.
                if (this.radioButtonResisterTarget.Checked) {
                    return ConfirmNewTargetOperationMode.ResisterTarget;
                } else {
                    return ConfirmNewTargetOperationMode.CreateDataBaseOnlyWithoutResistration;
                }
            }
        }
        #endregion
    }
}
