using System.Windows.Forms;

namespace Zalnodor
{
    /// <summary>
    /// Copyright
    /// </summary>
    public partial class VersionForm : Zalnodor.Controls.IxdavoForm
    {
        string productName;
        string versionNumber;
        string copyrightString;

        /// <summary>Version Form</summary>
        public VersionForm(string product, string version, string copyright)
        {
            InitializeComponent();
            productName = product;
            versionNumber = version;
            copyrightString = copyright;

            this.labelVersion.Text = string.Format("Version {0}", versionNumber);
            this.labelCopyright.Text = string.Format("{0}", copyrightString);
        }
    }
}
