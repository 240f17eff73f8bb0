/*
 * Hosts a full-screen window that, once loaded, connects the sync playback bar's view model to the
 * tab view model found in its visual tree, marks the sync playback manager as in full screen, and
 * starts reloading the tab. Unloading clears that flag and releases the key up/down helper created
 * at load, so Loaded must run before Unloaded. Key bindings are bound to the window's DataContext,
 * and bound again on each non-null change. The ILayer and messenger members describe a window with
 * no underlay and no dragging, identified by the instance's hash code.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Windows;
using System.Windows.Markup;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.PerMonitorDpi;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Core.Commands;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.FullScreen
{
    /// <summary>
    /// Interaction logic for FullScreenWindow.xaml
    /// </summary>
    public partial class FullScreenWindow : Window, ILayer, IMessengerToken
    {
        private ISyncPlaybackManager _syncPlaybackManager;
        private ITopWindowKeyUpDownHelper keyUpDownHelper;
        
        public FullScreenWindow()
        {
            new PerMonitorDpiBehavior(this);
            InitializeComponent();

            Loaded += FullScreenWindow_Loaded;
            Unloaded += FullScreenWindow_Unloaded;

            // The constructor binds once with whatever DataContext exists at that point; this
            // handler repeats the binding for each later non-null DataContext.
            DataContextChanged += FullScreenWindow_DataContextChanged;
            // bind the key bindings to view model commands
            KeyBindingCommandUtil.BindAll(DataContext, this);
        }

        public IntPtr UnderlayWindowHandle { get { return IntPtr.Zero; } }
        public System.Threading.Tasks.Task<IntPtr> UnderlayProcessStarted { get { return System.Threading.Tasks.Task.FromResult<IntPtr>(IntPtr.Zero); } }

        private void FullScreenWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                KeyBindingCommandUtil.BindAll(DataContext, this);
            }
        }

        private void FullScreenWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            _syncPlaybackManager.IsInFullScreen = false;
            keyUpDownHelper.UnregisterWindow(this);
            keyUpDownHelper = null;
        }

        private void FullScreenWindow_Loaded(object sender, RoutedEventArgs e)
        {
            keyUpDownHelper = new TopWindowKeyUpDownHelper();
            keyUpDownHelper.RegisterWindow(this);

            // First throws InvalidOperationException if there is no TabView descendant, and the
            // cast assumes that view's DataContext is a TabViewModel.
            var tabViewModel = (TabViewModel)this.FindVisualChildren<TabView>().First().DataContext;

            var barViewModel = SyncPlaybackBarViewModel;
            barViewModel.CurrentTabViewModel = tabViewModel;
            barViewModel.Initialize(Id, false);
            // The manager is read only after Initialize, and this same instance has its
            // full-screen flag reset in the Unloaded handler.
            _syncPlaybackManager = barViewModel.SyncPlaybackManager;
            _syncPlaybackManager.IsInFullScreen = true;
            tabViewModel.ReloadTabAsync().RunAsync();
        }

        public SyncPlaybackBarViewModelBase SyncPlaybackBarViewModel
        {
            get { return syncPlaybackBar.DataContext as SyncPlaybackBarViewModelBase; }
        }

        public int Id
        {
            get { return GetHashCode(); }
        }

        Window ILayer.Window { get { return this; } }

        public bool IsDragging { get { return false; } }

        public event EventHandler<IsDraggingChangedEventArgs> IsDraggingChanged;

        protected virtual void OnIsDraggingChanged(bool isDragging)
        {
            // Copying the handler to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var handler = IsDraggingChanged;
            if (handler != null) handler(this, new IsDraggingChangedEventArgs(isDragging));
        }

        public object MessengerToken { get { return GetHashCode(); } }
    }
}
