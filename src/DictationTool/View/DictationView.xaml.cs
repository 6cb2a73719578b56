using System.Windows.Controls;

namespace DictationTool.View
{
    /// <summary>
    /// Interaction logic for DictationView.xaml
    /// </summary>
    public partial class DictationView : UserControl
    {
        /// <summary>
        /// Dictation editing screen; loads its XAML layout only.
        /// </summary>
        public DictationView()
        {
            this.InitializeComponent();
        }
    }
}
