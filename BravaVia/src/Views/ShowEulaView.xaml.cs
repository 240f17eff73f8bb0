/*
 * Modal window that shows the license terms from "LicenseTerms.rtf" in the folder of the running
 * assembly. When the window loads, the file path is built on a thread-pool task. Loading into
 * eulaTextBox is queued on the window's Dispatcher at Background priority, because the document
 * can only be changed on the UI thread. The awaited task finishes once that work is queued, not
 * once the text is loaded. The OK button just closes the window.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using BravaVia.Resources.ResourceStrings;
using BravaVia.ViewModels;

namespace BravaVia.Views
{
    /// <summary>
    /// Interaction logic for ShowEulaView.xaml
    /// </summary>
    public partial class ShowEulaView : Window
    {
        private readonly string eulaPath = "LicenseTerms.rtf";
        public ShowEulaView(ShowEulaViewModel showeulaviewmodel)
        {
            this.DataContext = showeulaviewmodel;
            InitializeComponent();
        }
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Being async void, any exception from LoadEula surfaces on the dispatcher instead of
        /// reaching a caller.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            await LoadEula();
       }
       private async Task LoadEula()
       {
	        await Task.Run(() =>
	 	    {
                string applicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
	   		    string rtfFilePath = Path.Combine(applicationPath, eulaPath);
                // If the file is missing, the FileStream constructor throws inside this dispatcher
                // callback, on the UI thread, not inside LoadEula.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    TextRange rtfRange = new TextRange(eulaTextBox.Document.ContentStart, eulaTextBox.Document.ContentEnd);
                    FileStream fStream = new FileStream(rtfFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    // Loading into a range spanning the whole document replaces any existing
                    // content with the RTF.
                    rtfRange.Load(fStream, DataFormats.Rtf);
                }));
            });
        }

    }
}
