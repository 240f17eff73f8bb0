/*
 * Shows a bookmark's detail view as hover content, and builds that view only the first time the
 * hover content is shown. A shared factory, resolved once from the service locator, turns the
 * panel's BookmarkModel data context into the view model for that view. Mouse-enter reaches the
 * base hover behaviour only when mouse capture is not inside the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonServiceLocator;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Prime.BookmarkList
{
    public class BookmarkHoverContentPanel : HoverContentPanel
    {
        private static readonly IHoverContentPanelViewModelFactory _factory;

        /// <summary>
        /// Runs once for the type, so every instance shares one factory. The default style key
        /// override makes the control use the style keyed to this type rather than its base type's
        /// style.
        /// </summary>
        static BookmarkHoverContentPanel()
        {
            _factory = ServiceLocator.Current.GetInstance<IHoverContentPanelViewModelFactory>();
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BookmarkHoverContentPanel), new FrameworkPropertyMetadata(typeof(BookmarkHoverContentPanel)));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            HoverContentIsVisibleChanged += BookmarkHoverContentPanel_HoverContentIsVisibleChanged;
        }

        private void BookmarkHoverContentPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Log.Debug((DataContext as BookmarkModel)?.ToString());
        }

        private void BookmarkHoverContentPanel_HoverContentIsVisibleChanged(object sender, EventArgs e)
        {
            // The view is built only on the first show. Later shows find HoverContent already
            // holding it and reuse it, so its view model stays tied to the model that was present
            // at that first show.
            if (IsHoverContentVisible && BookmarkHoverView == null)
            {
                var model = DataContext as BookmarkModel;

                Log.Debug(model?.ToString());

                // A data context that is not a BookmarkModel throws here instead of showing empty
                // hover content.
                if (model != null)
                {
                    BookmarkHoverView = new BookmarkHoverView { DataContext = _factory.NewBookmarkHoverViewModel(model) };
                }
                else
                    throw new ArgumentNullException();
            }
        }

        private BookmarkHoverView BookmarkHoverView
        {
            get { return HoverContent as BookmarkHoverView; }
            set { HoverContent = value; }
        }

        protected override void HoverContentPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            // While mouse capture is within this panel, entering is ignored, so the hover content
            // does not open.
            if (!(e.Source as BookmarkHoverContentPanel).IsMouseCaptureWithin)
            {
                base.HoverContentPanel_MouseEnter(sender, e);
            }
        }
    }
}
