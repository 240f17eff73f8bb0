/*
 * Code-behind for the login window. On load, it selects and focuses the username box. On the first
 * content render, it logs a warning naming the foreground window whenever neither the login window
 * nor the application's main window is in front. IsContentRendered is a dependency property that
 * is set to true after rendering, so it can be used in bindings and styles.
 */
namespace Dranetia.Phoenix.UI.Login
{
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Windows;

public partial class LoginWindow
{
    public static readonly DependencyProperty IsContentRenderedProperty = DependencyProperty.Register(
        nameof(IsContentRendered),
        typeof(bool),
        typeof(LoginWindow),
        new FrameworkPropertyMetadata(false));

    /// <summary>
    /// Limits the foreground-window check to the first ContentRendered event.
    /// </summary>
    private bool _firstShow = true;

    public LoginWindow()
    {
        InitializeComponent();

        Loaded += LoginWindow_Loaded;
    }

    private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
    {
        usernameTextbox.SelectAll();
        usernameTextbox.DispatcherFocus(Dispatcher);
    }

    protected override void OnContentRendered(EventArgs e)
    {
        base.OnContentRendered(e);

        if (_firstShow)
        {
            _firstShow = false;

            LogForegroundWindowIssue();
        }

        // Set after every render and never reset to false.
        IsContentRendered = true;
    }

    /// <summary>
    /// Two conditions must both hold: this window is not in the foreground, and the foreground
    /// handle differs from the application's main window handle. If the main window is in front, no
    /// warning is logged.
    /// </summary>
    private void LogForegroundWindowIssue()
    {
        if (!this.IsForegroundWindow())
        {
            var foregroundWindowHandle = Win32.GetForegroundWindow();
            var phoenixWindowHandle = System.Windows.Application.Current.MainWindow.Hwnd();

            if (foregroundWindowHandle != phoenixWindowHandle)
            {
                var foregroundWindowTitle = WindowExtensions.GetForegroundWindowTitle();

                Log.Warn($"\"{foregroundWindowTitle}\" is the foreground window.");
            }
        }
    }

    [Conditional("DEBUG")]
    private void ShowInTaskbarInDebugMode()
    {
        ShowInTaskbar = true;
    }

    public bool IsContentRendered
    {
        get => (bool)GetValue(IsContentRenderedProperty);
        set => SetValue(IsContentRenderedProperty, value);
    }
}
}
