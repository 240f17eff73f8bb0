using System;
using System.Windows.Forms;

namespace BravaVia.Utilities
{
    /// <summary>
    /// Folder picker of the advanced options page, shown through the Windows folder browser.
    /// </summary>
    public class FolderBrowserDialogEx
    {
        public string Description { get; set; }

        public bool ShowNewFolderButton { get; set; }

        /// <summary>
        /// The Windows folder browser offers no edit box choice, so these two are only kept.
        /// </summary>
        public bool ShowEditBox { get; set; }

        public bool ShowFullPathInEditBox { get; set; }

        public string SelectedPath { get; set; }

        public Environment.SpecialFolder RootFolder { get; set; }

        public DialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog
            {
                Description = Description,
                ShowNewFolderButton = ShowNewFolderButton,
                SelectedPath = SelectedPath,
                RootFolder = RootFolder
            })
            {
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    SelectedPath = dialog.SelectedPath;
                }
                return result;
            }
        }
    }
}
