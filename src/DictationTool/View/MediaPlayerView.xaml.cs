/*
 * Handles the player's seek bar and file drops. A click on the bar seeks at once. Dragging the
 * seek button captures the mouse, sends each move to HandleSeeking as a preview and commits the
 * release point through HandleSeekTo. Every handler turns the pointer's X, measured against the
 * bar, into a time by passing the root's actual width to the view model taken from DataContext.
 * Dropped files are loaded one after another, so when several are dropped only the last one stays
 * loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DictationTool.ViewModel;
using System.IO;

namespace DictationTool.View
{
    /// <summary>
    /// MediaPlayerView.xaml 的互動邏輯
    /// </summary>
    public partial class MediaPlayerView : UserControl
    {
        public MediaPlayerView()
        {
            InitializeComponent();
            // The seek button is shown only while the pointer is over the bar.
            seekTo.MouseLeftButtonUp += new MouseButtonEventHandler(HandleSeekToMouseLeftButtonUp);
            seekTo.MouseEnter += new MouseEventHandler(seekTo_MouseEnter);
            seekTo.MouseLeave += new MouseEventHandler(seekTo_MouseLeave);
            seekBtn.MouseLeftButtonDown += new MouseButtonEventHandler(seekBtn_MouseLeftButtonDown);
            seekBtn.MouseMove += new MouseEventHandler(seekBtn_MouseMove);
            seekBtn.MouseLeftButtonUp += new MouseButtonEventHandler(seekBtn_MouseLeftButtonUp);
        }
        private Point startPoint;
        private bool isMoving;

        private void seekBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from bubbling to handlers on enclosing elements.
            e.Handled = true;
            var btn = sender as FrameworkElement;
            // Capturing the mouse keeps move and up events coming to the button even when the
            // pointer leaves it during a drag.
            btn.CaptureMouse();
            btn.Cursor = Cursors.Hand;
            startPoint = e.GetPosition(seekTo);
            this.isMoving = true;
        }

        private void seekBtn_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            if ( this.isMoving)
            {
                var endPoint = e.GetPosition(seekTo);
                // Moves outside 0..width are ignored, so dragging past either end leaves the
                // preview at the last in-range position.
                if (endPoint.X >= 0 && endPoint.X <= mediaPlayerRoot.ActualWidth)
                {
                    var vm = this.DataContext as MediaPlayerViewModel;
                    vm.HandleSeeking(endPoint.X, mediaPlayerRoot.ActualWidth);
                }
            }
        }

        private void seekBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            var btn = sender as FrameworkElement;
            if ( this.isMoving )
            {
                var pos = e.GetPosition(seekTo);
                // A release outside the bar commits no seek; the drag state below is cleared
                // either way.
                if ( pos.X >= 0 && pos.X <= mediaPlayerRoot.ActualWidth)
                {
		            var vm = this.DataContext as MediaPlayerViewModel;
		            vm.HandleSeekTo(pos.X, mediaPlayerRoot.ActualWidth);
                }
            }

            this.isMoving = false;
            btn.ReleaseMouseCapture();
            startPoint.X = 0;
            startPoint.Y = 0;
        }

        /// <summary>
        /// A plain click on the bar maps the click's X straight to a position, with no preview
        /// step.
        /// </summary>
        private void HandleSeekToMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var model = this.DataContext as MediaPlayerViewModel;
            var mouse = e.GetPosition(seekTo);
            model.HandleSeekTo(mouse.X, mediaPlayerRoot.ActualWidth);
        }

        private void seekTo_MouseLeave(object sender, MouseEventArgs e)
        {
            seekBtn.Visibility = Visibility.Collapsed;
        }

        private void seekTo_MouseEnter(object sender, MouseEventArgs e)
        {
            seekBtn.Visibility = Visibility.Visible;
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
	        //當拖放完成後
	        if (e.Data.GetDataPresent(DataFormats.FileDrop))
	        {
		        //取得檔案路徑
		        var fileArray = e.Data.GetData(DataFormats.FileDrop, true) as string[];
		        // LoadMedia resets the player on each call, so each dropped file replaces the one
		        // before it.
		        foreach (var path in fileArray)
		        {			
			        //串成完整檔名
			        var filePath = Path.GetFullPath(path);
        			
			        var vm = this.DataContext as MediaPlayerViewModel;
			        vm.LoadMedia(filePath);
		        }

	        }
        }
    }
}
