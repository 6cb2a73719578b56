/*
 * A user control whose Label property reads and writes its text element directly, without raising
 * any change notification.
 */
using System.Windows.Controls;

namespace DictationTool.View
{
    /// <summary>
    /// LabelContent.xaml 的互動邏輯
    /// </summary>
    public partial class LabelContent : UserControl
    {
        public LabelContent()
        {
            InitializeComponent();
        }

        public string Label
        {
            get { return text.Text; }
            set { text.Text = value; }
        }
    }
}
