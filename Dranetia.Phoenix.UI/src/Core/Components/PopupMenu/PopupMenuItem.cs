/*
 * Describes one entry of a popup menu as a WPF dependency object holding its header, content, open
 * state, position and closing behaviour. The owning PopupMenuControl writes Index and IsLastItem
 * when its collection changes, and it reads and writes IsOpen and IsMenuItemActive from its
 * command and from CloseAllMenu. Most values are dependency properties, so they can take part in
 * binding and styling, while the last three flags are plain auto-properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Core.Components.PopupMenu
{
    public class PopupMenuItem : Visual
    {
        /// <summary>
        /// Header is flagged to inherit and to affect parent measure and rendering, so a change
        /// triggers layout of the parent and a redraw.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
           "Header",
           typeof(string),
           typeof(PopupMenuItem),
           new FrameworkPropertyMetadata((object)null,
              FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty ContentProperty =
              DependencyProperty.Register("Content",
                  typeof(object),
                  typeof(PopupMenuItem),
                  new FrameworkPropertyMetadata((object)null,
                      FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                      FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsOpenProperty =
                DependencyProperty.Register("IsOpen",
                                             typeof(bool),
                                             typeof(PopupMenuItem),
                                             new FrameworkPropertyMetadata(false,
                                                                            OnIsOpenChanged));

        public static readonly DependencyProperty IndexProperty =
         DependencyProperty.Register("Index",
                                      typeof(int),
                                      typeof(PopupMenuItem),
                                      new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Defaults to true, so an item is closed by PopupMenuControl.CloseAllMenu unless this is
        /// set to false.
        /// </summary>
        public static readonly DependencyProperty CloseWithOtherMenusProperty =
           DependencyProperty.Register("CloseWithOtherMenus",
                                        typeof(bool),
                                        typeof(PopupMenuItem),
                                        new FrameworkPropertyMetadata(true));

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        public bool CloseWithOtherMenus
        {
            get => (bool)GetValue(CloseWithOtherMenusProperty);
            set => SetValue(CloseWithOtherMenusProperty, value);
        }

        /// <summary>
        /// These are plain CLR properties rather than dependency properties, so setting them raises
        /// no change notification for bindings.
        /// </summary>
        public bool IsLastItem { get; set; }

        public bool IsMenuItemActive { get; set; }

        public bool IsLostFocus { get; set; }
    }
}
