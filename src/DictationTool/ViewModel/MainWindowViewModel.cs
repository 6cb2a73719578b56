/*
 * Top-level view model for the main window. It owns the media player view model and the current
 * DictationViewModel, and exposes commands to open and save .dct files, export HTML, close a
 * dictation and control the window. A .dct file holds two BinaryFormatter records in order: the
 * media path, then a SaveResult. They are read back through a binder that limits the types
 * allowed. Loading media raises Loaded, which starts a new dictation unless the load came from
 * opening a .dct file. Open, close, exit and starting a new dictation all go through CheckSave
 * first.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using MVVMFoundation;

namespace DictationTool.ViewModel
{
    internal class MainWindowViewModel : ObservableObject
    {
        /// <summary>
        /// Set just before DeserializeResult loads the saved media, so that the next Loaded event
        /// does not replace the restored dictation; HandleMediaLoaded clears it.
        /// </summary>
        private bool loadDct;
        /// <summary>
        /// Null when no dictation is open; the save, export and close commands check this in their
        /// can-execute delegates.
        /// </summary>
        private DictationViewModel dictationViewModel;

        public MainWindowViewModel()
        {
            this.MediaPlayerViewModel = new MediaPlayerViewModel();

            // Subscribed once for the lifetime of this view model, so media loaded by any path
            // arrives in HandleMediaLoaded.
            this.MediaPlayerViewModel.Loaded += this.HandleMediaLoaded;
        }

        public MediaPlayerViewModel MediaPlayerViewModel { get; private set; }
        public DictationViewModel DictationViewModel
        {
            get { return this.dictationViewModel; }
            set
            {
                this.dictationViewModel = value;
                this.RaisePropertyChanged("DictationViewModel");
            }
        }

        public ICommand OpenMediaCommand
        {
            get
            {
                // Delegates to the media player's own load command; what follows a successful load
                // is decided in HandleMediaLoaded.
                return new RelayCommand(() => this.MediaPlayerViewModel.LoadCommand.Execute(null));
            }
        }

        public ICommand OpenCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The file dialog opens only when the current dictation is saved, is declined
                    // for saving, or is absent.
                    if (this.CheckSave() != MessageBoxResult.Cancel)
                    {
                        var dialog = new OpenFileDialog() { Filter = "dct | *.dct" };
                        if (dialog.ShowDialog() == true)
                        {
                            using (var stream = File.Open(dialog.FileName, FileMode.Open))
                            {
                                this.DeserializeResult(stream);
                            }
                        }
                    }
                });
            }
        }

        public ICommand SaveFileCommand
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    var dialog = new SaveFileDialog() { Filter = "dct | *.dct" };
                    if (dialog.ShowDialog() == true)
                    {
                        using (var stream = File.Open(dialog.FileName, FileMode.Create))
                        {
                            // Serializing calls GetSaveResult, which sets Saved; a cancelled
                            // dialog skips this.
                            this.SerializeResult(stream);
                        }
                    }
                },
                () => this.DictationViewModel != null);
            }
        }

        public ICommand SaveToHtmlCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        var dialog = new SaveFileDialog() { Filter = "HTML | *.html" };
                        if (dialog.ShowDialog() == true)
                        {
                            // The file name without its extension becomes the page title; for
                            // example, Lesson1.html gives the title Lesson1.
                            File.WriteAllText(dialog.FileName,
                                this.DictationViewModel.SaveToHtml(Path.GetFileNameWithoutExtension(dialog.FileName)));
                        }
                    },
                    () => this.DictationViewModel != null && this.DictationViewModel.ComparedText != null);
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                // Close stays disabled while no dictation is open.
                return new RelayCommand(
                    this.Close,
                    () => this.DictationViewModel != null);
            }
        }

        public ICommand MinimizeCommand
        {
            get
            {
                return new RelayCommand(this.Minimize);
            }
        }

        public ICommand MaximizeCommand
        {
            get
            {
                return new RelayCommand(this.Maximize);
            }
        }

        public ICommand ExitCommand
        {
            get { return new RelayCommand(this.Exit); }
        }

        /// <summary>
        /// Writes two objects back to back on the same stream, the path string and then the
        /// SaveResult; DeserializeResult must read them in the same order.
        /// </summary>
        private void SerializeResult(FileStream stream)
        {
            BinaryFormatter binary = new BinaryFormatter();
            binary.Serialize(stream, this.MediaPlayerViewModel.MediaPath);
            binary.Serialize(stream, this.DictationViewModel.GetSaveResult());
        }

        private void DeserializeResult(FileStream stream)
        {
            // The binder rejects any type outside the allowed set before an object of that type is
            // created.
            BinaryFormatter binary = new BinaryFormatter() { Binder = new SaveFileBinder() };
            var mediaPath = binary.Deserialize(stream) as string;
            SaveResult saveResult = binary.Deserialize(stream) as SaveResult;
            // Set before LoadMedia so that the Loaded event caused by this load leaves the
            // dictation restored below in place.
            this.loadDct = true;
            this.MediaPlayerViewModel.LoadMedia(mediaPath);
            this.DictationViewModel = new DictationViewModel();
            this.DictationViewModel.SetResult(saveResult);
        }

        /// <summary>
        /// Runs on every media load. A load from a .dct file only clears the flag. Otherwise, after
        /// a successful load, a new empty dictation replaces the current one. This happens directly
        /// when no dictation exists, or when the user answers Yes and then saves or discards the
        /// old one. Answering No keeps the current dictation with the new media.
        /// </summary>
        private void HandleMediaLoaded(bool success)
        {
            if (this.loadDct)
            {
                // The flag is used up by the first Loaded event, even if that load failed.
                this.loadDct = false;
                return;
            }

            if (!success)
            {
                return;
            }
            if (this.DictationViewModel != null)
            {
                MessageBoxResult result = MessageBox.Show(
                    Application.Current.MainWindow,
                    "Click Yes to star a new dictation. Click No to just load media.",
                    "Are you sure to start a new dictation?",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    // Cancel in the save prompt keeps the current dictation with the new media.
                    if (this.CheckSave() == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }
                else if (result == MessageBoxResult.No)
                {
                    return;
                }
            }

            this.DictationViewModel = new DictationViewModel();
        }

        /// <summary>
        /// Returns Cancel when the user cancels the prompt or the save dialog; No when nothing
        /// needs saving or the user declines.
        /// </summary>
        private MessageBoxResult CheckSave()
        {
            // Prompts only when a dictation is open and has unsaved edits.
            if (this.DictationViewModel != null && !this.DictationViewModel.Saved)
            {
                var result = MessageBox.Show(
                    Application.Current.MainWindow,
                    "Do you want to save changes you made?",
                    "DictationCool",
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    // A cancelled save dialog leaves the dictation unsaved and counts as Cancel.
                    this.SaveFileCommand.Execute(null);
                    if (!this.DictationViewModel.Saved)
                    {
                        return MessageBoxResult.Cancel;
                    }
                }

                // Yes here means the save completed; No means the user discarded the changes;
                // Cancel comes straight from the prompt.
                return result;
            }

            return MessageBoxResult.No;
        }

        /// <summary>
        /// Clears the dictation and stops playback unless saving was cancelled.
        /// </summary>
        private void Close()
        {
            if (this.CheckSave() != MessageBoxResult.Cancel)
            {
                this.DictationViewModel = null;
                this.MediaPlayerViewModel.StopCommand.Execute(null);
            }

        }

        /// <summary>
        /// Toggles between minimized and normal; restoring also sets Opacity back to 1.
        /// </summary>
        private void Minimize()
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                Application.Current.MainWindow.Opacity = 1;
                Application.Current.MainWindow.WindowState = WindowState.Normal;
            }
            else
            {
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Toggles between maximized and normal; restoring also sets Opacity back to 1.
        /// </summary>
        private void Maximize()
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                Application.Current.MainWindow.Opacity = 1;
                Application.Current.MainWindow.WindowState = WindowState.Normal;
            }
            else
            {
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
            }
        }

        private void Exit()
        {
            if (this.CheckSave() != MessageBoxResult.Cancel)
            {
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Restricts the types a saved dictation file may contain.
        /// </summary>
        private sealed class SaveFileBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type named in the stream without throwing if it cannot be found. It
            /// throws SerializationException when the type cannot be resolved or is not allowed,
            /// which stops reading the file.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("The file contains an unexpected type: " + typeName);
                }

                return type;
            }

            /// <summary>
            /// Allows arrays of allowed element types, generic types from this assembly or
            /// System.Collections.Generic whose type arguments are all allowed, and otherwise types
            /// from this assembly, primitives and string. For example, List&lt;int&gt; passes and
            /// List&lt;object&gt; fails.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }

                bool ownType = type.Assembly == typeof(SaveFileBinder).Assembly;
                if (type.IsGenericType)
                {
                    return (ownType || type.Namespace == "System.Collections.Generic")
                        && type.GetGenericArguments().All(IsAllowed);
                }

                return ownType || type.IsPrimitive || type == typeof(string);
            }
        }
    }
}
