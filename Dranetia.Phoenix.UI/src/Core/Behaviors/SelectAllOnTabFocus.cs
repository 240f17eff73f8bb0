/*
 * Attached property Active for text and password boxes. Turning it on subscribes a keyboard-focus
 * handler that selects all contents when focus arrives while Tab is held. Turning it off removes
 * the handler. Attaching it to any other element type throws.
 */
using Dranetia.Phoenix.Common.Components;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Core.Behaviors
{
    public class SelectAllOnTabFocus : DependencyObject
    {
        public static readonly DependencyProperty ActiveProperty = DependencyProperty.RegisterAttached("Active",
            typeof(bool), typeof(SelectAllOnTabFocus), new PropertyMetadata(false, ActivePropertyChanged));

        [AttachedPropertyBrowsableForChildren(IncludeDescendants = false)]
        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetActive(DependencyObject @object)
        {
            return (bool) @object.GetValue(ActiveProperty);
        }

        public static void SetActive(DependencyObject @object, bool value)
        {
            @object.SetValue(ActiveProperty, value);
        }

        private static void ActivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // A null or non-bool new value counts as false, which unsubscribes.
            var isActive = (e.NewValue as bool?) ?? false;
            // SePasswordBox is accepted for subscription, and all three types are handled through
            // UIElement's GotKeyboardFocus event.
            if (d is TextBox || d is PasswordBox || d is SePasswordBox)
            {
                var textBox = d as UIElement;

                // WPF raises this callback only when the value changes, so setting true twice does
                // not add a second handler.
                if (isActive)
                {
                    textBox.GotKeyboardFocus += OnTextBoxGotFocus;
                }
                else
                {
                    textBox.GotKeyboardFocus -= OnTextBoxGotFocus;
                }
            }
            else
            {
                throw new Exception("Control not supported!");
            }
        }

        private static void OnTextBoxGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Requires Tab to be down at focus time, so focus from a mouse click or from code
            // leaves the selection alone.
            if (e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                if (e.OriginalSource is TextBox)
                {
                    (e.OriginalSource as TextBox).SelectAll();
                }
                else if (e.OriginalSource is PasswordBox)
                {
                    (e.OriginalSource as PasswordBox).SelectAll();
                }
            }
        }
    }
}
