using Dranetia.Phoenix.UI.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public partial class SourceTreeView : UserControl {
        /// <summary>
        /// The value is read from user settings on every access, so a changed setting takes effect
        /// the next time this property is read.
        /// </summary>
        public bool IsTreeViewDeferredScrollingEnabled
        {
            get { return Settings.Default.EnableFolderTagsTreeDeferredScrolling; }
        }
    }

    public partial class SourceTreeView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// Initializes a new instance of the <see cref="SourceTreeView"/> class.
        /// </summary>
        public SourceTreeView()
        {
            InitializeComponent();
        }
    }
}
