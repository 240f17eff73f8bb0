/*
 * Shows a popup window that sits to the right of a list box item in its owner window and follows
 * the owner as it moves or resizes. Key commands from the DataContext are bound to the window,
 * Alt-key system menu messages are swallowed through a window hook, and an underlay window proxy
 * is created. Once the underlay process has started, the underlay window is made owned by the
 * owner window. Hooks, owner events and the key helper are attached in SourceInitialized and
 * Loaded and detached in Unloaded, and the proxy is disposed in OnClosed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Interop;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.PerMonitorDpi;
using Dranetia.Phoenix.UI.Core.Commands;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Exports
{
    public partial class ExportRetrimWindow : HighVisibilityDialog, ILayer, IMessengerToken
    {
        /// <summary>
        /// Lower bounds applied in Reposition after the size has been derived from the owner.
        /// </summary>
        private const double MIN_WINDOW_HEIGHT = 300;
        private const double MIN_WIDOW_WIDTH   = 500;

        private readonly UnderlayWindowProxy _underlayWindowProxy;

        private HwndSource _hwnd_source;

        /// <summary>
        /// Default PopupMargin: the left and right values shrink the width, top and bottom shrink
        /// the height, and left and top also offset the position.
        /// </summary>
        private static readonly System.Windows.Thickness POPUP_MARGIN_THICKNESS =
            new System.Windows.Thickness( 11, 69, 13, 41 );

        public static readonly System.Windows.DependencyProperty PopupMarginProperty =
            System.Windows.DependencyProperty.Register(
                "PopupMargin", typeof( System.Windows.Thickness ), typeof( ExportRetrimWindow ),
                new System.Windows.FrameworkPropertyMetadata( POPUP_MARGIN_THICKNESS ) );

        /// <summary>
        /// Read once from the "PrimeWidth" resource; the cast throws if that resource is missing or
        /// is not a double.
        /// </summary>
        private readonly double _primeWidth;

        public ExportRetrimWindow()
        {
            InitializeComponent();

            Loaded += ExportRetrimWindow_Loaded;
            Unloaded += ExportRetrimWindow_Unloaded;

            SourceInitialized += ExportRetrimWindow_SourceInitialized;

            _primeWidth = (double)FindResource( "PrimeWidth" );

            PrimeDockPosition = PrimeDockPosition.None;

            // Need to bind the retrim list box item as a dependency
            // property when the DataContext changes since the item
            // isn't part of a visible tree until it's set visible
            System.Windows.Data.Binding itemBinding = new System.Windows.Data.Binding( "RetrimListBoxItem" );
            // The binding has no explicit source, so it reads RetrimListBoxItem from the
            // DataContext, and each change calls RetrimListBoxItemPropertyChanged.
            SetBinding( RetrimListBoxItemProperty, itemBinding );

            DataContextChanged += ExportRetrimWindow_DataContextChanged;

            // DataContextChanged only reports later changes, so a DataContext that is already set
            // is bound here.
            if ( DataContext != null )
            {
                KeyBindingCommandUtil.BindAll( DataContext, this );
            }

            _underlayWindowProxy = new UnderlayWindowProxy(this, (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#DDDDDD"));
        }

        private void ExportRetrimWindow_SourceInitialized(object sender, System.EventArgs e)
        {
            WindowInteropHelper helper = new WindowInteropHelper( this );
            // The handle exists by the time SourceInitialized fires, so the hook can be added now;
            // Unloaded removes it again.
            _hwnd_source = HwndSource.FromHwnd( helper.Handle );
            _hwnd_source.AddHook( WndProc );
        }

        private System.IntPtr WndProc( System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled )
        {
            // Handle the Alt+Key combination to prevent opening the Windows menu
            if ( msg == 0x0112 && ((wParam.ToInt32() & 0xFFF0) == 0xF100) )
            {
                // Marking the message handled keeps it from reaching the default window procedure;
                // all other messages pass through untouched.
                handled = true;
            }

            return System.IntPtr.Zero;
        }

        public System.IntPtr UnderlayWindowHandle
        {
            get { return _underlayWindowProxy.UnderlayWindowHandle; }
        }

        public Task<System.IntPtr> UnderlayProcessStarted
        {
            get { return _underlayWindowProxy.UnderlayProcssStarted; }
        }

        private void ExportRetrimWindow_DataContextChanged(
            object sender, System.Windows.DependencyPropertyChangedEventArgs e )
        {
            // A null DataContext leaves the bindings from the previous context as they are.
            if ( DataContext == null )
            {
                return;
            }

            KeyBindingCommandUtil.BindAll( DataContext, this );
        }

        private void ExportRetrimWindow_Loaded(
            object sender, System.Windows.RoutedEventArgs e )
        {
            // Each subscription is removed before it is added, so a repeated Loaded leaves only
            // one handler. Owner is used without a null check here.
            Owner.LocationChanged -= Owner_LocationChanged;
            Owner.LocationChanged += Owner_LocationChanged;

            Owner.SizeChanged -= Owner_SizeChanged;
            Owner.SizeChanged += Owner_SizeChanged;

            KeyUpDownHelper = new TopWindowKeyUpDownHelper();
            KeyUpDownHelper.RegisterWindow( this );

            Reposition();

            // Started without awaiting, so Loaded returns before the underlay process has started.
            Dranetia.Phoenix.Common.Extensions.TaskExtensions.RunAsync( SetWindowOwner() );
        }

        private async Task SetWindowOwner()
        {
            await UnderlayProcessStarted;
            // EnsureHandle creates the owner's window handle if it does not exist yet, so a handle
            // is always available to pass.
            Win32.SetWindowOwner(UnderlayWindowHandle, new WindowInteropHelper(Owner).EnsureHandle());
        }

        private void ExportRetrimWindow_Unloaded(
            object sender, System.Windows.RoutedEventArgs e )
        {
            _hwnd_source?.RemoveHook( WndProc );

            // Owner may be null here, so the check protects the unsubscribe.
            if ( Owner != null )
            {
                Owner.LocationChanged -= Owner_LocationChanged;
                Owner.SizeChanged -= Owner_SizeChanged;
            }

            if ( KeyUpDownHelper != null )
            {
                KeyUpDownHelper.UnregisterWindow( this );
                KeyUpDownHelper = null;
            }
        }

        private void Owner_LocationChanged( object sender, System.EventArgs e )
        {
            Reposition();
        }

        private void Owner_SizeChanged(
            object sender, System.Windows.SizeChangedEventArgs e )
        {
            Reposition();
        }

        public void Reposition()
        {
            // Nothing is moved until a list box item has been bound.
            var listBoxItem = RetrimListBoxItem;

            if ( listBoxItem == null )
            {
                return;
            }

            System.Windows.Point listBoxItemScreenLocation = listBoxItem.PointToScreen( new System.Windows.Point( 0, 0 ) );
            System.Windows.Point listBoxItemWindowLocation = listBoxItem.TranslatePoint(
                new System.Windows.Point( 0, 0 ), Owner );
            double ownerTop = Owner.GetActualTop();
            double ownerHeight = Owner.ActualHeight;

            // Example: owner width 1600, item X 40, item width 200 and the default margins 11 and
            // 13 give 1600 - 40 - 200 - 24 = 1336.
            double width = Owner.ActualWidth - listBoxItemWindowLocation.X - listBoxItem.ActualWidth
                           - PopupMargin.Left - PopupMargin.Right;
            if ( PrimeDockPosition == PrimeDockPosition.Right )
            {
                // With the prime panel docked right, its width minus 5 is also subtracted from the
                // available width.
                width -= _primeWidth - 5;
            }
            if ( width < MIN_WIDOW_WIDTH )
            {
                width = MIN_WIDOW_WIDTH;
            }

            // Example: owner height 900 with margins 69 and 41 gives 790; anything below 300 is
            // raised to 300.
            double height = ownerHeight - PopupMargin.Top - PopupMargin.Bottom;
            if ( height < MIN_WINDOW_HEIGHT )
            {
                height = MIN_WINDOW_HEIGHT;
            }

            // Transform from device so the list box position list box item X position is in DIP's instead of
            // physical pixels. This typically isn't an issue unless the first monitor has DPI scaling
            // set to something other than 100%.
            var visualSource = System.Windows.PresentationSource.FromVisual(Owner);
            var listBoxItemDipLocation = visualSource.CompositionTarget.TransformFromDevice.Transform(new System.Windows.Point(listBoxItemScreenLocation.X, 0));
            // The left edge is the item's right edge plus the left margin, in device-independent
            // units.
            double left = listBoxItemDipLocation.X + listBoxItem.ActualWidth
                          + PopupMargin.Left;

            double top = ownerTop + PopupMargin.Top;
            // This only takes effect when PopupMargin.Top is negative; the window is then kept
            // from rising above the owner's top.
            if ( top < ownerTop )
            {
                // ReSharper disable once RedundantAssignment
                top = ownerTop;
            }

            var ownerDpi = MonitorDpi.GetDpiForWindow(Owner);
            var currentWindowDpi = MonitorDpi.GetDpiForWindow(this);
            // Converts between the two monitors' DPI; an owner at 144 DPI and this window at 96
            // DPI scale both coordinates by 1.5.
            Left = left * (ownerDpi / currentWindowDpi);
            Top = top * (ownerDpi / currentWindowDpi);
            // Width and height are set as computed, without the DPI factor.
            Width = width;
            Height = height;
        }

        private static void RetrimListBoxItemPropertyChanged(
            System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e )
        {
            ExportRetrimWindow erw = d as ExportRetrimWindow;

            if ( erw != null )
            {
                // A hidden window is not moved; Loaded repositions it once it is shown.
                if ( erw.IsVisible )
                {
                    erw.Reposition();
                }
            }
        }

        public System.Windows.Thickness PopupMargin
        {
            get { return (System.Windows.Thickness)GetValue( PopupMarginProperty ); }
            set { SetValue( PopupMarginProperty, value ); }
        }

        public PrimeDockPosition PrimeDockPosition { get; set; }

        public static readonly System.Windows.DependencyProperty RetrimListBoxItemProperty =
            System.Windows.DependencyProperty.Register(
                "RetrimListBoxItem", typeof( ListBoxItem ), typeof( ExportRetrimWindow ),
                new System.Windows.FrameworkPropertyMetadata( null,
                    RetrimListBoxItemPropertyChanged ) );

        private ITopWindowKeyUpDownHelper KeyUpDownHelper { get; set; }

        public ListBoxItem RetrimListBoxItem
        {
            get { return GetValue( RetrimListBoxItemProperty ) as ListBoxItem; }
            set { SetValue( RetrimListBoxItemProperty, value ); }
        }

        /// <summary>
        /// Both identifiers come from the instance hash code, so each window uses its own value for
        /// Id and MessengerToken.
        /// </summary>
        public int Id => GetHashCode();

        System.Windows.Window ILayer.Window => this;

        /// <summary>
        /// Always false: this window never reports itself as being dragged.
        /// </summary>
        public override bool IsDragging
        {
            get { return false; }
        }

        event System.EventHandler<Common.Dialogs.IsDraggingChangedEventArgs> ILayer.IsDraggingChanged
        {
            // The interface event forwards subscriptions to the base class event.
            add { base.IsDraggingChanged += value; }
            remove { base.IsDraggingChanged -= value; }
        }

        public object MessengerToken => GetHashCode();

        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);

            // Disposed after the base close has run; the proxy field is set only in the
            // constructor.
            _underlayWindowProxy?.Dispose();
        }
    }
}
