using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// Shows its <see cref="HoverContent"/> in a popup beside its content while the mouse is over it.
    /// </summary>
    public class HoverContentPanel : ContentControl
    {
        public static readonly DependencyProperty HoverContentProperty = DependencyProperty.Register(
            "HoverContent", typeof(object), typeof(HoverContentPanel), new FrameworkPropertyMetadata(null, OnHoverContentChanged));

        public static readonly DependencyProperty IsHoverContentVisibleProperty = DependencyProperty.Register(
            "IsHoverContentVisible", typeof(bool), typeof(HoverContentPanel),
            new FrameworkPropertyMetadata(false, OnIsHoverContentVisibleChanged));

        private readonly Popup _popup;

        public HoverContentPanel()
        {
            // StaysOpen keeps clicks elsewhere from closing the popup. Only mouse leave and
            // ClosePopupCommand close it.
            _popup = new Popup
            {
                PlacementTarget = this,
                Placement = PlacementMode.Right,
                StaysOpen = true,
                AllowsTransparency = true
            };
            // Listens to the popup too, so that moving the pointer from the panel onto the popup
            // does not close it.
            _popup.MouseLeave += HoverContentPanel_MouseLeave;
            ClosePopupCommand = new RelayCommand(() => IsHoverContentVisible = false);
            Loaded += HoverContentPanel_Loaded;
            MouseEnter += HoverContentPanel_MouseEnter;
            MouseLeave += HoverContentPanel_MouseLeave;
        }

        /// <summary>
        /// Raised when <see cref="IsHoverContentVisible"/> changes.
        /// </summary>
        public event EventHandler HoverContentIsVisibleChanged;

        public object HoverContent
        {
            get { return GetValue(HoverContentProperty); }
            set { SetValue(HoverContentProperty, value); }
        }

        public bool IsHoverContentVisible
        {
            get { return (bool)GetValue(IsHoverContentVisibleProperty); }
            set { SetValue(IsHoverContentVisibleProperty, value); }
        }

        /// <summary>
        /// Hides the hover content.
        /// </summary>
        public ICommand ClosePopupCommand { get; }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        protected virtual void HoverContentPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void HoverContentPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            // A disabled panel never opens its hover content.
            if (IsEnabled)
            {
                IsHoverContentVisible = true;
            }
        }

        protected virtual void HoverContentPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Both are checked, so crossing between the panel and its popup keeps the content
            // shown.
            if (!IsMouseOver && !_popup.IsMouseOver)
            {
                IsHoverContentVisible = false;
            }
        }

        private static void OnHoverContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (HoverContentPanel)d;
            // Content that is not a UIElement is not shown.
            panel._popup.Child = e.NewValue as UIElement;
        }

        private static void OnIsHoverContentVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (HoverContentPanel)d;
            panel.HoverContentIsVisibleChanged?.Invoke(panel, EventArgs.Empty);
            // Handlers may build the content only now, so the popup opens after them.
            panel._popup.Child = panel.HoverContent as UIElement;
            // The popup opens only when there is a child. Null or non-UIElement content leaves it
            // closed even while IsHoverContentVisible is true.
            panel._popup.IsOpen = (bool)e.NewValue && panel._popup.Child != null;
        }
    }
}
