/*
 * Adds a folder picker to the base target-init wizard so a folder can be registered as a CD-R
 * target. The constructor builds the base form from the CdrModels table and hides the serial and
 * size labels. It then adds a folder row and makes the form 36 pixels taller. The overridden
 * CreateSettingInfo supplies a CdrTargetSettingInfo. The overridden Accept checks the input,
 * creates the folder and builds the device that CdrTargetDeviceInfo returns. RetrySetting drops
 * that device and puts focus back on the folder box so another folder can be chosen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;

namespace Zalnodor
{
    /// <summary>
    /// CD-Rに書き込む曲を集めるフォルダをターゲットとして登録するための設定を入力します。
    /// OKで閉じた後、TargetSettingInfo と CdrTargetDeviceInfo に内容が入ります。
    /// </summary>
    public class CdrTargetInitWizardForm : TargetInitWizardForm
    {
        /// <summary>
        /// Each row is a pair of strings handed to the base InitializeComponent, which fills the
        /// model choices from it.
        /// </summary>
        private static readonly string[][] CdrModels = new string[][]
        {
            new string[] { "", "CD-R" },
            new string[] { "ACDrive", "ACDrive" },
        };

        private IMasterDatabase2 _db;
        private Label labelFolder;
        private TextBox textBoxFolder;
        private Button buttonBrowse;
        private ITargetDevice _device;
        /// <summary>
        /// Resource text shown by Accept when another registered device already uses the entered
        /// target name.
        /// </summary>
        private string _messageSameName;

        public CdrTargetInitWizardForm(IMasterDatabase2 db)
        {
            _db = db;
            InitializeComponent(CdrModels);
            // CD-Rフォルダはまだ選ばれていないので、ボリュームシリアル番号と容量は出さない
            labelSerial.Visible = labelSize.Visible = false;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CdrTargetInitWizardForm));
            _messageSameName = resources.GetString("messageSameName");
            labelFolder = new Label();
            textBoxFolder = new TextBox();
            buttonBrowse = new Button();
            labelFolder.Location = new Point(12, 196);
            labelFolder.Size = new Size(90, 20);
            labelFolder.Text = resources.GetString("labelFolder.Text");
            textBoxFolder.Location = new Point(108, 194);
            textBoxFolder.Size = new Size(180, 20);
            buttonBrowse.Location = new Point(296, 192);
            buttonBrowse.Size = new Size(76, 24);
            buttonBrowse.Text = resources.GetString("buttonBrowse.Text");
            buttonBrowse.Click += new EventHandler(buttonBrowse_Click);
            // Moves OK and Cancel down by the same 36 pixels the client area grows by, so the
            // added row at y=192..216 fits above them.
            buttonOk.Top += 36;
            buttonCancel.Top += 36;
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + 36);
            Controls.AddRange(new Control[] { labelFolder, textBoxFolder, buttonBrowse });
            Text = resources.GetString("$this.Text");
        }

        public new CdrTargetSettingInfo TargetSettingInfo
        {
            get { return (CdrTargetSettingInfo)base.TargetSettingInfo; }
        }

        public ITargetDevice CdrTargetDeviceInfo
        {
            get { return _device; }
        }

        /// <summary>
        /// 登録に失敗したあと、フォルダを選び直せるようにします。
        /// </summary>
        public void RetrySetting()
        {
            // Clearing the device means a failed attempt cannot leave CdrTargetDeviceInfo
            // returning a stale device.
            _device = null;
            ActiveControl = textBoxFolder;
            textBoxFolder.SelectAll();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = textBoxFolder.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxFolder.Text = dlg.SelectedPath;
                }
            }
        }

        protected override TargetSettingInfo CreateSettingInfo()
        {
            return new CdrTargetSettingInfo();
        }

        protected override bool Accept(TargetSettingInfo info)
        {
            // A blank folder is reported first, and the name check runs only when a folder was
            // given. The loop visits every device without stopping, and any one match is enough to
            // reject the input.
            string folder = textBoxFolder.Text.Trim();
            string message = null;
            if (folder.Length == 0)
            {
                // The folder label's own text is reused as the prompt for a missing folder.
                message = labelFolder.Text;
            }
            else
            {
                foreach (ITargetDevice dev in _db.TargetDevices.Values)
                {
                    if (dev.TargetName == info.targetName)
                    {
                        message = _messageSameName;
                    }
                }
            }
            if (message != null)
            {
                MessageBox.Show(this, message, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // Creates the folder if it is missing, including any missing parent folders, and does
            // nothing if it already exists. This has to happen before the drive and path lookups
            // below.
            Directory.CreateDirectory(folder);
            ManagedPathContext ctx = ManagedPathContext.Create();
            // The capacity comes from the drive that holds the folder. TotalSize is in bytes, and
            // shifting it right by 20 gives MiB, so 536870912000 bytes becomes 512000.
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(folder)));
            _device = StandardTargetDevice.CreateCDRDevice(info.targetName, ctx.GetManagedPath(folder), (uint)(drive.TotalSize >> 20),
                PictureContents.FromImage(info.targetIcon), FileMask.Any);
            // The model chosen in the wizard is stored on the device as its player.
            _device.TargetPlayer = info.modelName;
            return true;
        }
    }
}
