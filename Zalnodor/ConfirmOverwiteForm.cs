/*
 * Shows an overwrite question with a system question icon, a message and the object's name. Each
 * of the six buttons stores a ConfirmDialogResult and closes the form. Callers read
 * ConfirmOverwriteDialogResult after the form closes, because that property carries the full
 * choice, including AllYes, AllNo and Overwrite.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Common;

namespace Zalnodor
{
    /// <summary>
    /// 덮어 쓰기시 확인 창
    /// </summary>
    public partial class ConfirmOverwiteForm : Zalnodor.Controls.IxdavoForm
    {
        /// <summary>
        /// Dialog Result
        /// </summary>
        private ConfirmDialogResult _dialogResult;

        /// <summary>
        /// confirm overwrite form
        /// </summary>
        /// <param name="confirmMessage">confirm message</param>
        /// <param name="overwriteObject">overwrite object</param>
        public ConfirmOverwiteForm(string confirmMessage, string overwriteObject)
        {
            InitializeComponent();
            // The icon is built from the platform's question icon at run time rather than loaded
            // from the form's resources.
            this.pictureBoxSysIcon.Image = SystemIcons.Question.ToBitmap();
            this.labelConfirmMessage.Text = confirmMessage;
            this.labelOverwriteObject.Text = overwriteObject;
        }

        #region UI Event
        /// <summary>
        /// Every handler sets the result before Close, so the property already holds the choice
        /// when the dialog returns.
        /// </summary>
        private void buttonYes_Click(object sender, EventArgs e)
        {
            _dialogResult = ConfirmDialogResult.Yes;
            Close();
        }

        private void buttonAllYes_Click(object sender, EventArgs e)
        {
            _dialogResult = ConfirmDialogResult.AllYes;
            Close();
        }

        /// <summary>
        /// The designer wires buttonLatestOverwite to this handler, which maps it to
        /// ConfirmDialogResult.Overwrite.
        /// </summary>
        private void buttonbuttonLatestOverwite_Click(object sender, EventArgs e)
        {
            _dialogResult = ConfirmDialogResult.Overwrite;
            Close();
        }

        private void buttonNo_Click(object sender, EventArgs e)
        {
            _dialogResult = ConfirmDialogResult.No;
            Close();
        }

        private void buttonAllNo_Click(object sender, EventArgs e)
        {
            _dialogResult = ConfirmDialogResult.AllNo;
            Close();
        }

        /// <summary>
        /// Escape also lands here because the designer makes this the form's CancelButton.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            _dialogResult = ConfirmDialogResult.Cancel;
            Close();
        }
        #endregion

        /// <summary>
        /// Confirm Overwrite Dialog Result
        /// </summary>
        public ConfirmDialogResult ConfirmOverwriteDialogResult
        {
            // If the form is closed without any button, this keeps the enum's default value.
            get { return _dialogResult; }
        }

    }
}
