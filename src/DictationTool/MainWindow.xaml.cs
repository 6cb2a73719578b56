using System.Windows;
using DictationTool.ViewModel;

namespace DictationTool
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Loads the markup, which must happen before any named element is used.
            InitializeComponent();
        }
    }
}
