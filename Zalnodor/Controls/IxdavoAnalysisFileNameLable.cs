using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 解析中のファイル名を表示するラベル
    /// </summary>
    public class IxdavoAnalysisFileNameLable : Label
    {
        public IxdavoAnalysisFileNameLable()
        {
            AutoEllipsis = true;
        }
    }
}
