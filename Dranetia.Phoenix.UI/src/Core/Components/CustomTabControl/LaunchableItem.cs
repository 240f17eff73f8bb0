/*
 * Defines a control whose class holds no logic: everything it shows is a dependency property for
 * an applied template to bind to. The properties fall into groups. Title, description and content
 * summary are text. An icon slot accepts any object. Two ImageSource icons each have their own
 * tooltip string. A keyboard shortcut label has its own tooltip, and a margin applies to the text
 * column. Every property defaults to null except the margin, which defaults to zero on all sides,
 * and none registers a change callback or a layout flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Core.Components.CustomTabControl {
    /// <summary>
    /// Derives from Control rather than ContentControl, so the icon and text reach the screen only
    /// through template bindings to the properties below.
    /// </summary>
    public class LaunchableItem : Control {
        /// <summary>
        /// Typed as object, unlike the two ImageSource icons below, so any content can fill the
        /// icon slot; defaults to null.
        /// </summary>
        public static readonly DependencyProperty IconContentProperty =
            DependencyProperty.Register("IconContent", typeof(object), typeof(LaunchableItem),
                new FrameworkPropertyMetadata(null));

        public object IconContent {
            get => GetValue(IconContentProperty);
            set => SetValue(IconContentProperty, value);
        }

        /// <summary>
        /// Defaults to a Thickness of 0 on every side; being a value type it is never null, so a
        /// binding to it always yields a usable margin.
        /// </summary>
        public static readonly DependencyProperty TextColumnMarginProperty =
            DependencyProperty.Register("TextColumnMargin", typeof(Thickness), typeof(LaunchableItem),
                new FrameworkPropertyMetadata(new Thickness(0)));

        public Thickness TextColumnMargin {
            get => (Thickness)GetValue(TextColumnMarginProperty);
            set => SetValue(TextColumnMarginProperty, value);
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(LaunchableItem),
            new FrameworkPropertyMetadata(null));

        public string Title {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Forms a pair with SequenceIconToolTip, but the two are independent properties, so
        /// setting the image sets no tooltip text.
        /// </summary>
        public static readonly DependencyProperty SequenceIconProperty =
            DependencyProperty.Register("SequenceIcon", typeof(ImageSource), typeof(LaunchableItem),
                new FrameworkPropertyMetadata(null));

        public ImageSource SequenceIcon {
            get => (ImageSource)GetValue(SequenceIconProperty);
            set => SetValue(SequenceIconProperty, value);
        }

        public static readonly DependencyProperty SequenceIconToolTipProperty =
                    DependencyProperty.Register("SequenceIconToolTip", typeof(string), typeof(LaunchableItem),
            new FrameworkPropertyMetadata(null));

        public string SequenceIconToolTip {
            get => (string)GetValue(SequenceIconToolTipProperty);
            set => SetValue(SequenceIconToolTipProperty, value);
        }

        /// <summary>
        /// Second image-and-tooltip pair, separate from the sequence pair; both halves default to
        /// null.
        /// </summary>
        public static readonly DependencyProperty TabScopeIconProperty =
            DependencyProperty.Register("TabScopeIcon", typeof(ImageSource), typeof(LaunchableItem), new FrameworkPropertyMetadata(null));

        public ImageSource TabScopeIcon {
            get => (ImageSource)GetValue(TabScopeIconProperty);
            set => SetValue(TabScopeIconProperty, value);
        }

        public static readonly DependencyProperty TabScopeIconToolTipProperty = DependencyProperty.Register(
            "TabScopeIconToolTip", typeof(string), typeof(LaunchableItem), new FrameworkPropertyMetadata(null));

        public string TabScopeIconToolTip {
            get => (string)GetValue(TabScopeIconToolTipProperty);
            set => SetValue(TabScopeIconToolTipProperty, value);
        }

        /// <summary>
        /// Display text only: nothing in this class registers an input binding, so setting it does
        /// not make any key combination act on the item.
        /// </summary>
        public static readonly DependencyProperty KeyboardShortcutProperty =
            DependencyProperty.Register("KeyboardShortcut", typeof(string), typeof(LaunchableItem),
                new FrameworkPropertyMetadata(null));

        public string KeyboardShortcut {
            get => (string)GetValue(KeyboardShortcutProperty);
            set => SetValue(KeyboardShortcutProperty, value);
        }

        public static readonly DependencyProperty KeyboardShortcutToolTipProperty =
            DependencyProperty.Register("KeyboardShortcutToolTip", typeof(string), typeof(LaunchableItem),
                new FrameworkPropertyMetadata(null));

        public string KeyboardShortcutToolTip {
            get => (string)GetValue(KeyboardShortcutToolTipProperty);
            set => SetValue(KeyboardShortcutToolTipProperty, value);
        }

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(LaunchableItem),
                new FrameworkPropertyMetadata(null));

        public string Description {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public static readonly DependencyProperty ContentSummaryProperty =
            DependencyProperty.Register("ContentSummary", typeof(string), typeof(LaunchableItem),
                new FrameworkPropertyMetadata(null));

        public string ContentSummary {
            get => (string)GetValue(ContentSummaryProperty);
            set => SetValue(ContentSummaryProperty, value);
        }
    }
}
