/*
 * Code-behind for a reorderable list of export clips built on GongSolutions drag-and-drop. The
 * constructor creates the drag and drop handlers, giving the drop handler this control and the
 * ClipDragInsertAdorner type, and exposes the templated list box through ListBox. Once loaded, it
 * finds the template's scroll viewer, sets up its adorner layer and forwards that viewer's scroll
 * changes through ScrollChanged. A completed drop reaches OnDropOccurred and is reported as
 * ClipsRearranged.
 */
using GongSolutions.Wpf.DragDrop;
using Dranetia.Phoenix.UI.Util.DragDrop;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Interaction logic for ExportClipListView.xaml
    /// </summary>
    public partial class ExportClipListView : UserControl, IDragDropListControl
    {
        #region Members
        /// <summary>
        /// Both handlers are assigned once in the constructor and exposed read-only, so callers get
        /// the same instances for the control's lifetime.
        /// </summary>
        private readonly ListControlDropHandler _dropHandler = null;
        private readonly ListControlDragHandler _dragHandler = null;
        #endregion Members

        #region Events
        public event ScrollChangedEventHandler ScrollChanged;
        public event EventHandler ClipsRearranged;
        #endregion Events

        #region Dependency Properties
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ExportClipListView));
        public static readonly DependencyProperty ListBoxProperty = DependencyProperty.Register("ListBox", typeof(ListBox), typeof(ExportClipListView));
        #endregion Dependency Properties

        #region Construction and Destruction
        public ExportClipListView()
        {
            _dragHandler = new ListControlDragHandler();
            _dropHandler = new ListControlDropHandler(this, typeof(ClipDragInsertAdorner));

            InitializeComponent();
            Loaded += this.ExportClipListView_Loaded;

            // PART_itemContainer is only set by InitializeComponent, so this has to come after it.
            // The private setter keeps ListBox read-only outside the control.
            ListBox = PART_itemContainer;
        }
        #endregion Construction and Destruction

        #region Methods
        private void ExportClipListView_Loaded(object sender, RoutedEventArgs e)
        {
            // Template parts exist only after the template is applied, hence the lookup in Loaded.
            // If no element named "scrollViewer" is found, the adorner layer is left as is and
            // ScrollChanged is never raised.
            ScrollViewer scrollViewer = PART_itemContainer.Template.FindName("scrollViewer", PART_itemContainer) as ScrollViewer;
            if (scrollViewer != null)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(ClipDragInsertAdorner.GetAdornedElement(scrollViewer));
                // Aliased edges and pixel snapping keep lines drawn by the insert adorner from
                // being anti-aliased across device pixels.
                RenderOptions.SetEdgeMode(adornerLayer, EdgeMode.Aliased);
                adornerLayer.SnapsToDevicePixels = true;
                scrollViewer.ScrollChanged += scrollViewer_ScrollChanged;
            }
        }

        /// <summary>
        /// The scroll viewer, not this control, is passed on as the sender.
        /// </summary>
        private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (ScrollChanged != null)
            {
                ScrollChanged(sender, e);
            }
        }
        #endregion Methods

        #region Properties
        public IEnumerable ItemsSource
        { 
            get { return GetValue(ItemsSourceProperty) as IEnumerable; } 
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ListBox ListBox
        {
            get { return GetValue(ListBoxProperty) as ListBox; }
            private set { SetValue(ListBoxProperty, value); }
        }

        public ListControlDropHandler DropHandler
        {
            get { return _dropHandler; }
        }

        public ListControlDragHandler DragHandler
        {
            get { return _dragHandler; }
        }
        #endregion Properties

        #region IDragDropListControl
        /// <summary>
        /// The event carries empty EventArgs; dropInfo is not read.
        /// </summary>
        public void OnDropOccurred(IDropInfo dropInfo)
        {
            if (ClipsRearranged != null)
            {
                ClipsRearranged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Left empty, so bda is not changed before a drop.
        /// </summary>
        public void OnBeforeDrop(IDropInfo dropInfo, BeforeDropArgs bda)
        { }
        #endregion IDragDropListControl
    }
}
