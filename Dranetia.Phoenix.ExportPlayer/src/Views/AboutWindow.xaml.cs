/*
 * Shows the About dialog and fills its rich text box with the RTF license file that sits next to
 * the executing assembly. A progress spinner stays visible while the load runs. Load errors are
 * only logged, which can leave the box empty.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.ExportPlayer.Views
{
    public partial class AboutWindow : HighVisibilityDialog
    {
        private readonly string eulaPath = "LicenseTerms.rtf";

        public AboutWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fire-and-forget, so the Loaded handler returns without waiting for the file.
            LoadEula().RunAsync();
        }

        private async Task LoadEula()
        {
            eulaProgressSpinner.Visibility = Visibility.Visible;

            // The path is resolved on a worker thread, but the document is loaded through
            // DispatchIfNeeded, because the TextRange belongs to the UI thread.
            await Task.Run(() =>
            {
                try
                {
                    var assemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    var path = Path.Combine(assemblyLocation, eulaPath);
                    this.DispatchIfNeeded(() =>
                    {
                        var rtfContentRange = new TextRange(eulaTextBox.Document.ContentStart, eulaTextBox.Document.ContentEnd);
                        // FileShare.ReadWrite lets the file open even while another process has it
                        // open for writing.
                        using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            rtfContentRange.Load(fileStream, DataFormats.Rtf);
                        }
                    }, DispatcherPriority.Background);
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }
            }).ContinueWith(t => {
                this.DispatchIfNeeded(() => eulaProgressSpinner.Visibility = Visibility.Collapsed);
            });
        }

    }
}
