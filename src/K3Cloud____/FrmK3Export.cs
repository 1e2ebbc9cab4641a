using System.Windows.Forms;

namespace K3Cloud数据接口
{
    /// <summary>
    /// The export form that the report handlers open. SKELETON: completed by the export-form issue.
    /// </summary>
    public class FrmK3Export : Form
    {
    }
}
