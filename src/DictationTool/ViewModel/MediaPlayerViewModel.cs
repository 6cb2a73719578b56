/*
 * Drives one MediaElement for dictation practice. It loads a file, plays, pauses and stops it, and
 * lets the user mark a start and an end so that a section can be replayed. The private MediaState
 * setter is the one place that calls Play, Pause or Stop and sets IsPlay, which is true when the
 * button should offer play. A DispatcherTimer copies the position into CurrentTime and
 * CurrentValue and pauses playback at a marked end. Seeking from the view suspends those updates.
 * Loading, stopping and reaching the end all reset the display through Initializer.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Threading;

using Microsoft.Win32;
using MVVMFoundation;

namespace DictationTool.ViewModel
{
    class MediaPlayerViewModel : ObservableObject
    {
        /// <summary>
        /// Manual LoadedBehavior means the element plays only when the code calls Play. The media
        /// handlers are wired before Initializer touches the element.
        /// </summary>
        public MediaPlayerViewModel()
        {
            // initialize media element
            mediaElement.LoadedBehavior = MediaState.Manual;
            mediaElement.MediaOpened += HandleMediaOpened;
            mediaElement.MediaEnded += HandleMediaEnded;
            mediaElement.MediaFailed += HandleMediaFailed;

            // media position change event
            timer.Tick += new EventHandler(HandlePositionChanged);
            Initializer();
        }

        private bool isPlay = true;
        /// <summary>
        /// Matches the MediaElement default volume, so the slider and the element start out equal.
        /// </summary>
        private double volume = 0.5;
        private MediaElement mediaElement = new MediaElement();
        /// <summary>
        /// A 1 ms interval asks for ticks as often as the dispatcher can deliver them.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1) };
        /// <summary>
        /// Set only in HandleMediaOpened and cleared by a resetting Initializer. The commands that
        /// need a known duration check it first.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// The flag is the inverse of IsMuted: true means sound is on, which matches the element's
        /// default of not muted.
        /// </summary>
        private bool mute = true;
        private bool showStart;
        private bool showEnd;

        public MediaElement MediaElement
        {
            get { return mediaElement; }
            set
            {
                mediaElement = value;
                RaisePropertyChanged("MediaElement");
            }
        }

        /// <summary>
        /// Set even when the file is missing, and cleared to empty when opening the media fails.
        /// </summary>
        public string MediaPath { get; private set; }

        private string totalTime;

        public string TotalTime
        {
            get { return totalTime; }
            set
            {
                // An unchanged value returns early, so bindings are not notified again.
                if (value == totalTime)
                    return;

                totalTime = value;
                RaisePropertyChanged("TotalTime");
            }
        }

        private string currentTime;

        public string CurrentTime
        {
            get { return currentTime; }
            set
            {
                currentTime = value;
                RaisePropertyChanged("CurrentTime");
            }
        }

        private double totalSeconds;

        public double TotalSeconds
        {
            get { return totalSeconds; }
            set
            {
                totalSeconds = value;
                RaisePropertyChanged("TotalSeconds");
            }
        }

        private double currentValue;

        public double CurrentValue
        {
            get { return currentValue; }
            set
            {
                currentValue = value;
                RaisePropertyChanged("CurrentValue");
            }
        }

        /// <summary>
        /// The value is passed straight to the element without raising a change notification.
        /// </summary>
        public double Volume
        {
            get { return volume; }
            set
            {
                volume = value;
                mediaElement.Volume = value;
            }
        }

        public bool Mute
        {
            get { return mute; }
            set
            {                
                mute = value;
                mediaElement.IsMuted = !mute;
                RaisePropertyChanged("Mute");
            }
        }

        public bool IsPlay
        {
            get { return isPlay; }
            set
            {
                isPlay = value;
                RaisePropertyChanged("IsPlay");
            }
        }

        /// <summary>
        /// Raised with true as soon as a source is assigned, and with false when the file is
        /// missing or opening fails.
        /// </summary>
        public event Action<bool> Loaded;

        /// <summary>
        /// 讀檔。
        /// </summary>
        /// <param name="fileName"></param>
        public void LoadMedia(string fileName)
        {
            // A full reset clears the old source. The Manual state then stops the element and the
            // timer before the new file is checked.
            Initializer();
            this.MediaPath = fileName;
            MediaState = MediaState.Manual;

            if (string.IsNullOrWhiteSpace(fileName) || !File.Exists(fileName))
            {
                this.OnLoaded(false);

                MessageBox.Show(string.Format("Could not find the file : {0}", fileName),
                                "DictationCool",
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                return;
            }

            // Success is reported right after Source is set. If opening later fails,
            // HandleMediaFailed reports false afterwards.
            mediaElement.Source = new Uri(fileName);

            this.OnLoaded(true);
        }

        private MediaState mediaState;

        /// <summary>
        /// Every assignment runs its side effects, even when the value is unchanged.
        /// </summary>
        private MediaState MediaState
        {
            get { return mediaState; }
            set
            {
                mediaState = value;
                switch (mediaState)
                {
                    // IsPlay set to true makes the toggle offer play again while paused.
                    case MediaState.Pause:
                        mediaElement.Pause();
                        this.IsPlay = true;
                        break;
                    case MediaState.Play:
                        mediaElement.Play();
                        this.IsPlay = false;
                        break;
                    // Initializer(false) keeps the source and total time but rewinds to zero and
                    // hides both markers. The timer stops because nothing moves.
                    case MediaState.Manual:
                    case MediaState.Stop:
                        this.Initializer(false);
                        mediaElement.Stop();
                        timer.Stop();
                        IsPlay = true;
                        break;
                    // Close only stores the value; nothing is done to the element.
                    case MediaState.Close:
                        break;
                    default:
                        break;
                }
            }
        }

        public ICommand PlayPauseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // With no media opened, the toggle is forced back to its play state and
                    // nothing else happens.
                    if (!isLoaded)
                    {
                        this.IsPlay = true;
	                    return;
                    }

                    // Every toggle marks the current position as the start point.
                    this.StartPosition = mediaElement.Position;
                    this.ShowStart = true;
                    switch (this.MediaState)
                    {

                        case MediaState.Play:
                            MediaState = MediaState.Pause;
                            break;
                        // Resuming from a pause also drops the end marker, so playback no longer
                        // stops there.
                        case MediaState.Pause:
                            MediaState = MediaState.Play;
                            this.ShowEnd = false;
                            break;
                        // Stop halted the timer, so it is restarted together with playback.
                        case MediaState.Manual:
                        case MediaState.Stop:
                            MediaState = MediaState.Play;
                            timer.Start();
                            break;
                        case MediaState.Close:
                            break;
                        default:
                            break;
                    }
                });
            }
        }

        public ICommand StopCommand
        {
            get
            {
                return new RelayCommand(()
                   =>
                   {
                       // Stop acts only on Pause or Play; in any other state the command does
                       // nothing.
                       if(mediaState == MediaState.Pause || mediaState == MediaState.Play)
                           this.MediaState = MediaState.Stop;
                   });
            }
        }

        public ICommand LoadCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    var fileDialog = new OpenFileDialog
                    {
                        Filter = "All Support Files(*.mp3;*.wma;*.wmv;*.avi;*.mp4) | *.mp3;*.wma;*.wmv;*.avi;*.mp4",
                    };

                    // ShowDialog returns a nullable bool, and only true loads. Cancelling keeps
                    // the current media.
                    if (fileDialog.ShowDialog() == true)
                        LoadMedia(fileDialog.FileName);
                });
            }
        }

        private TimeSpan startPosition;
        public TimeSpan StartPosition
        {
            get { return startPosition; }
            set
            {
                startPosition = value;
                RaisePropertyChanged("StartPosition");
            }
        }

        public bool ShowStart
        {
            get { return showStart; }
            set
            {
                if (showStart == value)
                    return;

                showStart = value;
                RaisePropertyChanged("ShowStart");
            }
        }

        private TimeSpan endPosition;
        public TimeSpan EndPosition
        {
            get { return endPosition; }
            set
            {
                endPosition = value;
                RaisePropertyChanged("EndPosition");
            }
        }

        public bool ShowEnd
        {
            get { return showEnd; }
            set
            {
                if (showEnd == value)
                    return;

                showEnd = value;
                RaisePropertyChanged("ShowEnd");
            }
        }

        public ICommand StartPointCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // While an end marker is shown, the start cannot be moved.
                    if (this.ShowEnd)
                        return;

                    this.StartPosition = mediaElement.Position;
                    this.ShowStart = true;
                });
            }
        }

        public ICommand EndPointCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Nothing happens unless media is open, a start is marked and the position
                    // differs from it. Pressing right after marking the start therefore does
                    // nothing.
                    if (!isLoaded || !this.ShowStart || this.StartPosition == mediaElement.Position)
                        return;

                    // With an end already set, the command just replays the section from its
                    // start.
                    if (this.ShowEnd)
                    {
                        mediaElement.Position = this.StartPosition;
                    }
                    else
                    {
                        // bind end point
                        this.EndPosition = MediaState == MediaState.Stop ? mediaElement.NaturalDuration.TimeSpan : mediaElement.Position;

                        mediaElement.Position = this.StartPosition;
                        this.ShowEnd = true;
                    }
                    // Playback restarts from any state, and the timer is started again if a stop
                    // had halted it.
                    this.MediaState = MediaState.Play;

                    if(!timer.IsEnabled)
                        timer.Start();
                });
            }
        }

        public ICommand ContinueCommand
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        if (!isLoaded)
                            return;

                        // The current position becomes the new start and the end marker is
                        // cleared, so playback runs on freely.
                        this.StartPosition = mediaElement.Position;
                        this.MediaState = MediaState.Play;
                        this.ShowEnd = false;
                        // A stop or the media's end stopped the timer.
                        timer.Start();
                    });
            }
        }

        /// <summary>
        /// Maps X to a time in proportion to the width. For example, 150 of 600 on a 240 s file
        /// gives 60 s, shown as "01:00". isSeeking keeps timer ticks from overwriting this preview.
        /// </summary>
        public void HandleSeeking(double x, double width)
        {
            isSeeking = true;
	        
            var to = TimeSpan.FromSeconds(x * TotalSeconds / width);
            this.CurrentValue = to.TotalSeconds;
            this.CurrentTime = FormatTime(to);
        }

        public void HandleSeekTo(double x, double width)
        {
            isSeeking = false;

            // Uses the same mapping as the preview but moves the element and makes the result the
            // new start. A zero width makes the seconds infinite or NaN, and TimeSpan.FromSeconds
            // throws. If the new start is at or past the end marker, ContinueCommand clears the
            // marker and plays.
            mediaElement.Position = TimeSpan.FromSeconds(x * TotalSeconds / width);
            this.StartPosition = mediaElement.Position;

            // Hide start line and end line.
            if (this.ShowEnd && this.EndPosition <= this.StartPosition)
                this.ContinueCommand.Execute(null);
        }

        private bool isSeeking;

        /// <summary>
        /// With reset, the source, the loaded flag and the total time are also cleared. Both forms
        /// rewind to zero and hide both markers.
        /// </summary>
        private void Initializer(bool reset = true)
        {
            if (reset)
            {
                // reset media source
                mediaElement.Source = null;
                isLoaded = false;
                this.TotalTime = "00:00";
            }
            
            mediaElement.Position = new TimeSpan();
            this.CurrentTime = "00:00";
            this.CurrentValue = 0;
            this.ShowStart = false;
            this.ShowEnd = false;
        }

        private void HandleMediaOpened(object sender, RoutedEventArgs e)
        {
            // FormatTime picks its format from the whole duration, so the current time and the
            // total time always share one format.
            this.TotalTime = FormatTime(mediaElement.NaturalDuration.TimeSpan);
            // The seek mapping in HandleSeeking and HandleSeekTo divides by this duration.
            this.TotalSeconds = mediaElement.NaturalDuration.TimeSpan.TotalSeconds;
            this.isLoaded = true;

            // Ticks start as soon as the media opens, so the display follows the position before
            // play is pressed.
            timer.Start();
        }

        private void HandleMediaEnded(object sender, RoutedEventArgs e)
        {
            // Stop rewinds the position and hides the start marker, so the marker is shown again
            // afterwards. This lets EndPointCommand use the full duration as the end.
            this.MediaState = MediaState.Stop;
            this.ShowStart = true;
        }

        private void HandleMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // isLoaded stays false, so the commands that check it do nothing for this file.
            this.MediaPath = string.Empty;
            this.OnLoaded(false);
        }

        private void HandlePositionChanged(object sender, EventArgs e)
        {
	        //stop change slider by timer when user want to seek
	        if (isSeeking)
		        return;

            this.CurrentTime = FormatTime(mediaElement.Position);
            this.CurrentValue = mediaElement.Position.TotalSeconds;

            // Reaching the marked end pauses playback, which turns the marked range into a section
            // that stops at its end.
            if (this.ShowEnd && mediaElement.Position.TotalMilliseconds >= this.EndPosition.TotalMilliseconds)
            { 
                this.MediaState = MediaState.Pause;
            }
        }

        private string FormatTime(TimeSpan time)
        {
            string formattedTime;
            // Media up to one hour shows mm:ss and longer media shows hh:mm:ss. A 45-minute file
            // at 5 min 7 s shows "05:07".
            if (mediaElement.NaturalDuration.TimeSpan.TotalHours <= 1)
            {
                formattedTime = time.ToString(@"mm\:ss");
            }
            else
            {
                formattedTime = time.ToString(@"hh\:mm\:ss");
            }
            return formattedTime;
        }

        private void OnLoaded(bool success)
        {
            // Nothing is raised when no handler is subscribed.
            if (Loaded != null)
            {
                Loaded(success);
            }
        }
    }
}
