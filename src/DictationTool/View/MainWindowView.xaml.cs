/*
 * Code-behind for the main window. It creates the main view model and makes it the data context.
 * Mouse presses on the title element drag the window, and a quick second press near the first one
 * toggles maximize. Releasing F7 or F8 runs the media player's play/pause or end-point command.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DictationTool.ViewModel;

namespace DictationTool.View
{
    /// <summary>
    /// MainWindowView.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindowView
    {
        /// <summary>
        /// True while a first press is waiting for a possible second press; it is cleared once a
        /// pair is handled.
        /// </summary>
        private bool firstClickDone;
        private Point clickPosition;
        private DateTime lastClick = DateTime.Now;
        private MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
        public MainWindowView()
        {
            this.InitializeComponent();
            this.NewTitle.MouseLeftButtonDown += HandleMouseLeftButtonDown;
            this.DataContext = this.mainWindowViewModel;
        }

        private void HandleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var senderElement = sender as UIElement;
            DateTime currentTime = DateTime.Now;
            // A press starts a new pair if more than 300 ms have passed since the last first
            // press, or if no first press is pending. For example, presses at 0 ms and 250 ms form
            // a pair, and a press at 400 ms would start a new one.
            if ((currentTime - lastClick).TotalMilliseconds > 300 || !firstClickDone)
            {
                firstClickDone = true;
                lastClick = DateTime.Now;
                clickPosition = e.GetPosition(senderElement);
            }
            else
            {
                //Second click
                Point doubleClickPosition = e.GetPosition(senderElement);
                // Both axes must differ by under 4 units, so a press 5 units to the side drags
                // without maximizing.
                if (Math.Abs(clickPosition.X - doubleClickPosition.X) < 4 && Math.Abs(clickPosition.Y - doubleClickPosition.Y) < 4)
                {
                    // Verify the second click was the same position
                    this.mainWindowViewModel.MaximizeCommand.Execute(null);
                }
                firstClickDone = false;
            }

            // Every press, including the one that maximizes, also starts a window drag.
            Application.Current.MainWindow.DragMove();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F7:
                    this.mainWindowViewModel.MediaPlayerViewModel.PlayPauseCommand.Execute(null);
                    break;
                case Key.F8:
                    this.mainWindowViewModel.MediaPlayerViewModel.EndPointCommand.Execute(null);
                    break;
            }

            base.OnKeyUp(e);
        }
    }
}
