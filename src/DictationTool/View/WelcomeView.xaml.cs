/*
 * Code-behind for the welcome view; it only loads the view's XAML content.
 */
using System.Windows.Controls;

namespace DictationTool.View
{
    /// <summary>
    /// WelcomeView.xaml 的交互逻辑
    /// </summary>
    public partial class WelcomeView : UserControl
    {
        public WelcomeView()
        {
            this.InitializeComponent();
        }
    }
}
