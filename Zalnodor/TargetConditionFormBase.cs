/*
 * Runs a modal OK/Cancel dialog that turns four sync options on or off for one target. Create
 * builds the form and disables options according to the model type. The caller then assigns
 * ExtendInfo to load the check states, and after OK reads it back; the getter copies the states
 * into that same value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalnodor.Controls;
using Zalnodor.Music.Types;

namespace Zalnodor
{
    /// <summary>
    /// ターゲットの同期条件(アルバムアート、ノーマライズ、サビ頭出し、タグ更新)を設定します。
    /// 機種で変えられない条件は選べません。OKで閉じた後、ExtendInfo に内容が入ります。
    /// </summary>
    public class TargetConditionFormBase : IxdavoForm
    {
        private Label labelTarget;
        private CheckBox checkBoxAlbumArt;
        private CheckBox checkBoxNormalize;
        private CheckBox checkBoxSabiIntroScan;
        private CheckBox checkBoxUpdateTag;
        private Button buttonOk;
        private Button buttonCancel;
        private TargetExtendInfo _extendInfo;

        protected TargetConditionFormBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 機種に合った設定画面を作ります。
        /// </summary>
        public static TargetConditionFormBase Create(ITargetDevice device, TargetExtendInfo extendInfo)
        {
            // Only ModelType is read from extendInfo here; the check states are loaded later, by
            // the ExtendInfo setter.
            TargetConditionFormBase form = new TargetConditionFormBase();
            form.labelTarget.Text = device.TargetName;
            // 08TOS はサビ頭出しを使えない、09GALDENIX はノーマライズとサビ頭出しを使えない
            form.checkBoxSabiIntroScan.Enabled = extendInfo.ModelType != "08TOS" && extendInfo.ModelType != "09GALDENIX";
            form.checkBoxNormalize.Enabled = extendInfo.ModelType != "09GALDENIX";
            return form;
        }

        public TargetExtendInfo ExtendInfo
        {
            get
            {
                // Fields the form does not show pass through unchanged from the value last given
                // to the setter.
                _extendInfo.EnableAlbumArt = checkBoxAlbumArt.Checked;
                _extendInfo.EnableNormalize = checkBoxNormalize.Checked;
                _extendInfo.EnableSabiIntroScan = checkBoxSabiIntroScan.Checked;
                _extendInfo.EnableUpdateTag = checkBoxUpdateTag.Checked;
                return _extendInfo;
            }
            set
            {
                _extendInfo = value;
                checkBoxAlbumArt.Checked = value.EnableAlbumArt;
                checkBoxNormalize.Checked = value.EnableNormalize;
                checkBoxSabiIntroScan.Checked = value.EnableSabiIntroScan;
                checkBoxUpdateTag.Checked = value.EnableUpdateTag;
            }
        }

        /// <summary>
        /// Boxes stack 26 apart from y 40 (40, 66, 92, 118) and take their captions from resources
        /// named after each box. OK and Cancel close the dialog through their DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TargetConditionFormBase));
            labelTarget = new Label();
            checkBoxAlbumArt = new CheckBox();
            checkBoxNormalize = new CheckBox();
            checkBoxSabiIntroScan = new CheckBox();
            checkBoxUpdateTag = new CheckBox();
            buttonOk = new Button();
            buttonCancel = new Button();

            labelTarget.Location = new Point(12, 12);
            labelTarget.Size = new Size(300, 20);
            CheckBox[] boxes = new CheckBox[] { checkBoxAlbumArt, checkBoxNormalize, checkBoxSabiIntroScan, checkBoxUpdateTag };
            string[] names = new string[] { "checkBoxAlbumArt", "checkBoxNormalize", "checkBoxSabiIntroScan", "checkBoxUpdateTag" };
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].Location = new Point(24, 40 + 26 * i);
                boxes[i].Size = new Size(288, 22);
                boxes[i].Text = resources.GetString(names[i] + ".Text");
            }
            buttonOk.Location = new Point(136, 150);
            buttonOk.Size = new Size(84, 26);
            buttonOk.Text = resources.GetString("buttonOk.Text");
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.Location = new Point(228, 150);
            buttonCancel.Size = new Size(84, 26);
            buttonCancel.Text = resources.GetString("buttonCancel.Text");
            buttonCancel.DialogResult = DialogResult.Cancel;

            ClientSize = new Size(324, 188);
            Controls.Add(labelTarget);
            Controls.AddRange(boxes);
            Controls.AddRange(new Control[] { buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = resources.GetString("$this.Text");
        }
    }
}
