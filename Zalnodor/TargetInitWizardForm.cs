/*
 * Collects a name, a model and an icon for registering a device, as a modal dialog. The public
 * constructor formats the serial and size labels from their resource text. Subclasses use the
 * protected constructor and call InitializeComponent with their own model table. OK checks the
 * name and builds the result through CreateSettingInfo, then closes only when Accept returns true;
 * after that, TargetSettingInfo holds the result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;

namespace Zalnodor
{
    /// <summary>
    /// 接続されたデバイスをターゲットとして登録するための設定(名前、機種、アイコン)を入力します。
    /// OKで閉じた後、TargetSettingInfo に内容が入ります。
    /// </summary>
    public class TargetInitWizardForm : IxdavoForm
    {
        /// <summary>選べる機種(機種種別, 機種名)</summary>
        private static readonly string[][] Models = new string[][]
        {
            new string[] { "", "Standard" },
            new string[] { "08TOS", "08TOS" },
            new string[] { "09GALDENIX", "09GALDENIX" },
        };

        protected Label labelSerial;
        protected Label labelSize;
        private Label labelName;
        private TextBox textBoxName;
        private Label labelModel;
        private ComboBox comboBoxModel;
        private PictureBox pictureBoxTargetIcon;
        private Button buttonChangeIcon;
        protected Button buttonOk;
        protected Button buttonCancel;
        /// <summary>
        /// Row i describes combo item i: element 0 is the model type stored in the result, and
        /// element 1 is the shown name.
        /// </summary>
        private string[][] _models;
        private TargetSettingInfo _settingInfo;

        public TargetInitWizardForm(string volumeSerial, string targetName, string totalSize, string freeSize)
        {
            InitializeComponent(Models);
            // The resource texts serve as format strings that receive the serial, then the total
            // and free sizes.
            labelSerial.Text = string.Format(labelSerial.Text, volumeSerial);
            labelSize.Text = string.Format(labelSize.Text, totalSize, freeSize);
            textBoxName.Text = targetName;
        }

        /// <summary>
        /// Creates no controls, so a subclass must call InitializeComponent(models) before the
        /// fields are used.
        /// </summary>
        protected TargetInitWizardForm()
        {
        }

        public TargetSettingInfo TargetSettingInfo
        {
            get { return _settingInfo; }
        }

        protected void InitializeComponent(string[][] models)
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TargetInitWizardForm));
            _models = models;
            labelSerial = new Label();
            labelSize = new Label();
            labelName = new Label();
            textBoxName = new TextBox();
            labelModel = new Label();
            comboBoxModel = new ComboBox();
            pictureBoxTargetIcon = new PictureBox();
            buttonChangeIcon = new Button();
            buttonOk = new Button();
            buttonCancel = new Button();

            labelSerial.Location = new Point(12, 12);
            labelSerial.Size = new Size(360, 20);
            labelSerial.Text = resources.GetString("labelSerial.Text");
            labelSize.Location = new Point(12, 36);
            labelSize.Size = new Size(360, 20);
            labelSize.Text = resources.GetString("labelSize.Text");
            labelName.Location = new Point(12, 68);
            labelName.Size = new Size(90, 20);
            labelName.Text = resources.GetString("labelName.Text");
            textBoxName.Location = new Point(108, 66);
            textBoxName.Size = new Size(264, 20);
            labelModel.Location = new Point(12, 100);
            labelModel.Size = new Size(90, 20);
            labelModel.Text = resources.GetString("labelModel.Text");
            comboBoxModel.Location = new Point(108, 98);
            comboBoxModel.Size = new Size(264, 21);
            comboBoxModel.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (string[] model in models)
            {
                comboBoxModel.Items.Add(model[1]);
            }
            comboBoxModel.SelectedIndex = 0;
            pictureBoxTargetIcon.Location = new Point(108, 132);
            pictureBoxTargetIcon.Size = new Size(48, 48);
            pictureBoxTargetIcon.BackgroundImageLayout = ImageLayout.Zoom;
            pictureBoxTargetIcon.BackgroundImage = Zalnodor.Properties.CommonImageResource.usb_normal;
            buttonChangeIcon.Location = new Point(164, 154);
            buttonChangeIcon.Size = new Size(120, 26);
            buttonChangeIcon.Text = resources.GetString("buttonChangeIcon.Text");
            buttonChangeIcon.Click += new EventHandler(buttonChangeIcon_Click);
            buttonOk.Location = new Point(196, 196);
            buttonOk.Size = new Size(84, 26);
            buttonOk.Text = resources.GetString("buttonOk.Text");
            buttonOk.Click += new EventHandler(buttonOk_Click);
            buttonCancel.Location = new Point(288, 196);
            buttonCancel.Size = new Size(84, 26);
            buttonCancel.Text = resources.GetString("buttonCancel.Text");
            buttonCancel.DialogResult = DialogResult.Cancel;

            ClientSize = new Size(384, 234);
            Controls.AddRange(new Control[] { labelSerial, labelSize, labelName, textBoxName, labelModel, comboBoxModel, pictureBoxTargetIcon, buttonChangeIcon, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = resources.GetString("$this.Text");
        }

        private void buttonChangeIcon_Click(object sender, EventArgs e)
        {
            // Passes the current icon and whether this form is a CdrTargetInitWizardForm. The icon
            // is replaced only when the picker returns OK.
            using (SelectIconForm form = new SelectIconForm(pictureBoxTargetIcon.BackgroundImage, this is CdrTargetInitWizardForm))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    pictureBoxTargetIcon.BackgroundImage = form.SelectedImage;
                }
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Surrounding spaces are dropped, so a name made only of spaces counts as empty. In
            // that case a warning is shown using the name label's text, focus returns to the box
            // and the dialog stays open.
            string name = textBoxName.Text.Trim();
            if (name.Length == 0)
            {
                MessageBox.Show(this, labelName.Text, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBoxName.Focus();
                return;
            }
            TargetSettingInfo info = CreateSettingInfo();
            info.targetName = name;
            info.targetIcon = pictureBoxTargetIcon.BackgroundImage;
            // The combo index picks the table row. For example, index 2 in the default table gives
            // type and name "09GALDENIX", while "Standard" gives an empty type.
            info.modelType = _models[comboBoxModel.SelectedIndex][0];
            info.modelName = _models[comboBoxModel.SelectedIndex][1];
            info.mediaFormatMask = FileMask.Any;
            // buttonOk has no DialogResult of its own, so the dialog closes only here, when Accept
            // agrees.
            if (Accept(info))
            {
                _settingInfo = info;
                DialogResult = DialogResult.OK;
            }
        }

        protected virtual TargetSettingInfo CreateSettingInfo()
        {
            return new TargetSettingInfo();
        }

        /// <summary>
        /// 入力された設定を受け付けるかどうか。
        /// </summary>
        protected virtual bool Accept(TargetSettingInfo info)
        {
            return true;
        }
    }
}
