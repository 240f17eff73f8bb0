/*
 * A WPF routed command that wraps a delegate and an optional can-execute predicate, both taking a
 * parameter converted to T by Typed. MakeCommandBinding builds a CommandBinding whose first
 * CanExecute handler declines while a text box has keyboard focus. It then adds the caller's
 * predicate as a second handler. Bind attaches that binding to an element. The non-generic
 * subclass adapts parameterless delegates.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Core.Commands
{
    public class KeyBindingCommand : KeyBindingCommand<object>
    {
        /// <summary>
        /// The command parameter is ignored. The predicate stays null when none is given, so
        /// MakeCommandBinding attaches no extra handler.
        /// </summary>
        public KeyBindingCommand(Action action, Func<bool> canExecFunc = null) : base(o => action.Invoke(),
            canExecFunc == null ? (Func<object, bool>) null : o => canExecFunc.Invoke())
        {
        }
    }

    public class KeyBindingCommand<T> : RoutedCommand
    {
        protected readonly Action<T> Action;
        protected readonly Func<T, bool> ProvidedCanExecFunc;

        public KeyBindingCommand(Action<T> action, Func<T, bool> canExecFunc = null)
        {
            Action = action;
            ProvidedCanExecFunc = canExecFunc;
        }

        public void Bind(UIElement uiElement)
        {
            uiElement.CommandBindings.Add(MakeCommandBinding());
        }

        public CommandBinding MakeCommandBinding()
        {
            var cb = new CommandBinding(this,
                ActionExecuted,
                CanExecuteTextInput
            );

            // This handler is subscribed after the constructor's CanExecuteTextInput, so it sees
            // that handler's result.
            if (ProvidedCanExecFunc != null)
            {
                cb.CanExecute += CanExecuteProvided;
            }

            return cb;
        }

        void CanExecuteTextInput(object sender, CanExecuteRoutedEventArgs args)
        {
            // With a TextBoxBase focused, the command declines and routing continues, so the
            // keystroke goes to the text box rather than triggering the shortcut.
            args.ContinueRouting = Keyboard.FocusedElement is TextBoxBase;
            args.CanExecute = !args.ContinueRouting;
            Log.Debug($"Routing for text input - ContinueRouting: {args.ContinueRouting} - CanExecute: {args.CanExecute}");
        }

        protected virtual void CanExecuteProvided(object sender, CanExecuteRoutedEventArgs args)
        {
            // The predicate result is ANDed with the earlier result, so a focused text box still
            // blocks execution.
            args.CanExecute = args.CanExecute && ProvidedCanExecFunc.Invoke(Typed(args.Parameter));
        }

        protected virtual void ActionExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            Trace.WriteLine("Routing for text input - execution");
            Action.Invoke(Typed(args.Parameter));
        }

        /// <summary>
        /// The checks run in order: null gives default, then a direct cast, then Convert.ChangeType
        /// for IConvertible values. For T=int, "5" becomes 5. Other values give default for value
        /// types and throw for reference types.
        /// </summary>
        public T Typed(object param)
        {
            if (param == null)
            {
                return default(T);
            }

            if (param is T)
            {
                return (T) param;
            }

            if (param is IConvertible)
            {
                return (T) Convert.ChangeType(param, typeof(T));
            }

            if (typeof(T).IsValueType)
            {
                return default(T);
            }

            throw new Exception($"Could not convert {param.GetType()} to {typeof(T)}");
        }
    }
}
