using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Reflection;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Behaviors;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.ViewModels;
using Dranetia.Phoenix.ExportPlayer.Properties;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Tucson.Controls;
using MenuItem = System.Windows.Controls.MenuItem;
using DataGridCell = System.Windows.Controls.DataGridCell;
using UIElement = System.Windows.UIElement;
using ThemedWindow = Dranetia.Phoenix.Common.Components.ThemedWindow;
using ContextMenu = System.Windows.Controls.ContextMenu;

namespace Dranetia.Phoenix.ExportPlayer.Views
{
   /// <summary>
   /// Interaction logic for ExportPlayerWindow.xaml
   /// </summary>
   public partial class ExportPlayerWindow : RegularWindow, ILayer
   {
      /// <summary>
      /// Cached once because reflection lookup is costly; null if the private field is absent, in
      /// which case popup alignment is left alone.
      /// </summary>
      private static readonly FieldInfo MenuDropAlignmentField;

      private const string WINDOWPOSITION_APPSETTINGKEY = "ExportPlayerWindowPosition";

      private readonly WindowSaveRestorePositionHelper _restoreWindowHelper;
      private readonly UnderlayWindowProxy _underlayWindowProxy;
      private readonly SolidColorBrush _movingBrush;
      private readonly SolidColorBrush _transparentBrush;

      private static IKeyboardShortcutManagerBase KeyboardShortcutManager =>
         ServiceLocator.Current.GetInstance<IKeyboardShortcutManagerBase>();

      /// <summary>
      /// Applies to every window in the process, since the field is static on SystemParameters.
      /// Subscribing here means the override is reapplied whenever system settings change.
      /// </summary>
      static ExportPlayerWindow()
      {
         MenuDropAlignmentField = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.Static | BindingFlags.NonPublic);
         EnsureStandardPopupAlignment();
         SystemParameters.StaticPropertyChanged += SystemParameters_StaticPropertyChanged;
      }

      private static void SystemParameters_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         EnsureStandardPopupAlignment();
      }

      /// <summary>
      /// When the user has right-handed menu alignment set, menus open to the left; forcing the
      /// private field to false keeps menus and popups opening in the standard direction.
      /// </summary>
      private static void EnsureStandardPopupAlignment()
      {
         if (SystemParameters.MenuDropAlignment && MenuDropAlignmentField != null)
         {
            MenuDropAlignmentField.SetValue(null, false);
         }
      }

      /// <summary>
      /// Remembers the combination whose KeyDown was handled, so that only its matching KeyUp is
      /// forwarded to the shortcut manager.
      /// </summary>
      private KeyCombination _allowedKeyUp = KeyCombination.None;
      /// <summary>
      /// Coalesces bursts of SizeChanged events so HandleResize runs once the size has settled for
      /// 200 ms.
      /// </summary>
      private readonly ActionDelayer _handleResizeDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(200), true, true);

      public ExportPlayerWindow()
      {
         this.InitializeComponent();

         this._restoreWindowHelper = new WindowSaveRestorePositionHelper(
            this,
            WINDOWPOSITION_APPSETTINGKEY,
            Settings.Default);

         this.showCameraInfoMenuItem.IsChecked = Settings.Default.ShowCameraInfo;
         this.showSimpleMotionMenuItem.IsChecked = Settings.Default.ShowSimpleMotionOverlay;
         this.showAnalyticsDrawingDataMenuItem.IsChecked = Settings.Default.ShowAnalyticsDrawingDataOverlay;
         this.showOpteraImmersivePositionIndicatorMenuItem.IsChecked = Settings.Default.ShowOpteraImmersivePositionIndicator;
         // View options are restored before the window is shown and written back in Window_Closed;
         // the two lists must stay in step.
         this.clipBin.expander.IsExpanded = Settings.Default.ClipBinIsExpanded;

         this._underlayWindowProxy = new UnderlayWindowProxy(this, (Color) Application.Current.FindResource("ColorD2"));

         // Only a solid background can be made opaque for dragging; with any other brush the
         // dragging handler is never attached and the background stays as set.
         this._transparentBrush = this.Background as SolidColorBrush;
         if (this._transparentBrush != null)
         {
            // Frozen brushes can be shared and read across threads and avoid change tracking.
            this._transparentBrush.Freeze();
            var movingColor = this._transparentBrush.Color;
            // Same colour with full alpha, so the window is opaque while moved; for example a
            // background with alpha 0 becomes fully solid while dragging.
            movingColor.A = 255;
            this._movingBrush = new SolidColorBrush(movingColor);
            this._movingBrush.Freeze();

            this.IsDraggingChanged += this.ExportPlayerWindow_IsDraggingChanged;
         }

         this.KeyUp += this.HandleKeyUp;
         this.KeyDown += this.HandleKeyDown;
      }

      private void ExportPlayerWindow_IsDraggingChanged(object sender, IsDraggingChangedEventArgs e)
      {
         this.Background = this.IsDragging ? this._movingBrush : this._transparentBrush;
      }

      /// <summary>
      /// Gets the hWnd for the window that is contained in this instance. This is specifically designed for underlay use.
      /// </summary>
      public IntPtr UnderlayWindowHandle => this._underlayWindowProxy.UnderlayWindowHandle;

      /// <summary>
      /// Gets a task that returns the process hWnd task when the underlay process has launched.
      /// </summary>
      public Task<IntPtr> UnderlayProcessStarted => this._underlayWindowProxy.UnderlayProcssStarted;

      /// <summary>
      ///     Actions to perform when the window is closing
      /// </summary>
      /// <param name="e">The event arguments.</param>
      protected override void OnClosing(CancelEventArgs e)
      {
         // Closing must wait until the export is unloaded. If unloading already finished, close
         // normally; otherwise cancel this close and close again when the task completes.
         Task unloadExportTask = this.ViewModel.UnloadExport();
         if (unloadExportTask.IsCompleted)
         {
            base.OnClosing(e);
            return;
         }

         e.Cancel = true;

         // By this point we told the unload export players to stop. The operator may be being prompted whether or not to override.
         // Disable the underlying window while the operator can't react, remember to re-enable if the operator cancels.
         this.ViewModel.IsClosing = true;
         // The continuation may run on a thread pool thread, so Close is marshalled back to the UI
         // thread. The second OnClosing call starts a fresh unload.
         unloadExportTask.ContinueWith(_ =>
            this.DispatchIfNeeded(
               () =>
               {
                  Close();
               }));
      }

      private void Window_Closed(object sender, EventArgs e)
      {
         // Settings are saved and the view model is cleaned up before the process is ended
         // outright.
         Messenger.Default.Unregister(this);

         this._restoreWindowHelper.SaveCurrentWindowPosition();

         Settings.Default.ShowCameraInfo = this.showCameraInfoMenuItem.IsChecked;
         Settings.Default.ShowSimpleMotionOverlay = this.showSimpleMotionMenuItem.IsChecked;
         Settings.Default.ShowAnalyticsDrawingDataOverlay = this.showAnalyticsDrawingDataMenuItem.IsChecked;
         Settings.Default.ShowOpteraImmersivePositionIndicator = this.showOpteraImmersivePositionIndicatorMenuItem.IsChecked;
         Settings.Default.ClipBinIsExpanded = this.clipBin.expander.IsExpanded;
         Settings.Default.Save();

         this.ViewModel.Cleanup();
         
         this._underlayWindowProxy?.Dispose();

         // Terminates the process immediately, so nothing after this line runs and later shutdown
         // handlers do not run.
         Win32.ExitProcess(0);
      }

      private void ClipBin_ClipSelected(object sender, Controls.ExportPlayback.ClipSelectedEventArgs e)
      {
         this.ViewModel?.ClipSelectedCommand.Execute(e);
      }

      private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
      {
         Close();
      }

      private ExportPlayerWindowViewModel ViewModel => this.DataContext as ExportPlayerWindowViewModel;

      /// <summary>
      /// Identity comes from the hash code, so it is unique only as far as GetHashCode is for this
      /// instance.
      /// </summary>
      public int Id => GetHashCode();
      Window ILayer.Window => this;

      private void Window_Loaded(object sender, RoutedEventArgs e)
      {
         this._restoreWindowHelper.OnWindowShown();
      }

      private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
         this.DragMove();
      }

      private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
      {
         // Don't spam the _handleResizeDelayer; only run the action after some time has passed since the last _handleResizeDelayer.Execute.
         this._handleResizeDelayer.Execute(() =>
         {
            this.HandleResize();
         });
      }

      private void HandleResize()
      {
         var playbackButtonsPanelWidth = this.playbackButtonsPanel.ActualWidth;
         var detailsWidth = ((FrameworkElement)this.playbackButtonsPanel.Parent).ActualWidth;

         // Widths are zero before first layout; skip them so MaxWidth never becomes zero or
         // negative.
         if (playbackButtonsPanelWidth > 0 && detailsWidth > 0)
         {
            // Left panel may extend up to where the centred buttons begin. Example: details 1000,
            // buttons 300 gives 1000/2 - 150 = 350.
            double highestMaxWidth = detailsWidth/2 - playbackButtonsPanelWidth/2;
            this.clipTimeSpeedEncryptedPanel.MaxWidth = highestMaxWidth;
         }
      }

      protected override IntPtr OnWindowMessage(IntPtr hwnd, WindowMessage msg, IntPtr wParam, IntPtr lParam, ref bool handled)
      {
         if (msg == WindowMessage.WmGetMinMaxInfo)
         {
            // Adjusts maximized size and position for this custom-chrome window; the message is
            // still passed on to the base handler.
            ThemedWindow.WmGetMinMaxInfo(hwnd, lParam);
         }

         return base.OnWindowMessage(hwnd, msg, wParam, lParam, ref handled);
      }
      
      /// <summary>
      /// Determines if the currently-focused element uses its own logic for handling keyboard input based on the KeyEventHelper's HandlesOwnKeyEvents property
      /// </summary>
      /// <returns>True if the currently-focused element handles its own KeyDown/KeyUp events</returns>
      public static bool FocusedElementHandlesOwnKeyEvents()
      {
         DependencyObject focusedElement = Keyboard.FocusedElement as DependencyObject;
         if (focusedElement == null)
         {
            return false;
         }

         // Text boxes and data grid cells handle their own navigation keys (home, end, up, etc.)
         if (focusedElement is System.Windows.Controls.Primitives.TextBoxBase || focusedElement is DataGridCell)
         {
            return true;
         }

         // Let elements override following KeyEvents
         var useOwnKeyLogic = KeyEventHelper.GetHandlesOwnKeyEvents(focusedElement);
         if (useOwnKeyLogic)
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// This will accept any key presses on the UI.  Any valid key presses will be sent
      /// to the dispatcher for publishing.
      /// </summary>
      /// <remarks>this is an override made to KeyDown event of the parent controller class</remarks>
      /// <param name="sender">Sender of the event, typically the parent object</param>
      /// <param name="e">Event arguments</param>
      public void HandleKeyDown(object sender, KeyEventArgs e)
      {
         // While a Windows key is held, the combination belongs to the OS shell, so it is not
         // routed to shortcuts.
         if (FocusedElementHandlesOwnKeyEvents() || IsWindowKeyDown())
         {
            return;
         }

         // When Alt is held, WPF reports Key.System and puts the real key in SystemKey.
         var key = (e.Key == Key.System) ? e.SystemKey : e.Key;
         var keyCombination = new KeyCombination(key, Keyboard.Modifiers);

         if (KeyboardShortcutManager.OnKeypress(keyCombination, KeyMessageBase.KeyPressType.KeyDown))
         {
            e.Handled = true;
            _allowedKeyUp = keyCombination;
            return;
         }
      }

      public void HandleKeyUp(object sender, KeyEventArgs e)
      {
         if (FocusedElementHandlesOwnKeyEvents() || IsWindowKeyDown())
         {
            return;
         }

         var key = (e.Key == Key.System) ? e.SystemKey : e.Key;
         var keyCombination = new KeyCombination(key, Keyboard.Modifiers);

         // A KeyUp is forwarded only when its KeyDown was consumed; for example, a KeyUp whose
         // KeyDown went to a text box is ignored.
         if (_allowedKeyUp.Equals(keyCombination) && KeyboardShortcutManager.OnKeypress(keyCombination, KeyMessageBase.KeyPressType.KeyUp))
         {
            e.Handled = true;
            _allowedKeyUp = KeyCombination.None;
            return;
         }
      }

      private bool IsWindowKeyDown()
      {
         return Keyboard.IsKeyDown(Key.LWin) || Keyboard.IsKeyDown(Key.RWin);
      }
   }
}
