/*
 * WPF window for testing input devices: it lists the devices of a manager resolved from the
 * view-model locator, shows the manager's current mode and shows a list of logged calls. The
 * constructor binds both lists, sets the mode text, subscribes to the manager's property changes
 * and then registers the window as the manager's test log. Each logged call is pushed onto
 * ListOfCalls and the calls list is refreshed through the dispatcher.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Threading;
namespace Dranetia.Phoenix.UI.InputDevices
{
   /// <summary>
   /// Interaction logic for InputDeviceTestWindow.xaml
   /// </summary>
   public partial class InputDeviceTestWindow : Window, IInputDeviceTestLog
   {
      #region Fields

      private readonly IInputDeviceManagerHost _inputDeviceManager;

      #endregion

      #region Properties
      // Save the calls to the monitor log to then display them when the monitor is opened
      public LimitedSizeStack<string> ListOfCalls;

      #endregion

      #region Constructors
      public InputDeviceTestWindow()
      {
         // Created before InitializeComponent so the list can be bound below; 100 is the limit
         // given to the stack.
         ListOfCalls = new LimitedSizeStack<string>(100);
         InitializeComponent();
         _inputDeviceManager = CommonViewModelLocator.Resolve<IInputDeviceManagerHost>();

         InputDevicesLst.ItemsSource = _inputDeviceManager.InputDevices;
         CallsLst.ItemsSource = ListOfCalls;
         // Sets the initial mode text before subscribing, so later changes arrive only through the
         // handler.
         UpdateMode();
         _inputDeviceManager.PropertyChanged += _inputDeviceManager_PropertyChanged;
         _inputDeviceManager.SetTestLogger(this);
      }

      private void _inputDeviceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals(nameof(_inputDeviceManager.CurrentMode)))
         {
            // Text boxes may only be touched on their UI thread, so the update goes through the
            // window's dispatcher.
            this.Dispatcher.DispatchIfNeeded(() =>
            {
               UpdateMode();
            });
         }
      }
      #endregion

      #region IInputDeviceTestLog members

      public void AddCall(string call)
      {
         ListOfCalls.Push(call);
         RefreshCallsLst();
      }

      public void AddCallFormat1(string message, object arg0)
      {
         // Formats first, then records through AddCall.
         AddCall(string.Format(message, arg0));
         RefreshCallsLst();
      }

      public void AddCallFormat2(string message, object arg0, object arg1)
      {
         AddCall(string.Format(message, arg0, arg1));
         RefreshCallsLst();
      }

      private void RefreshCallsLst()
      {
         Application.Current.DispatchIfNeeded(() =>
         {
            // Items.Refresh re-reads ListOfCalls, so newly pushed calls appear.
            CallsLst.Items.Refresh();
         });
      }

      #endregion

      public void UpdateMode()
      {
         var mode = _inputDeviceManager.CurrentMode;
         if (mode == PhoenixInputDevices.Interfaces.InputDeviceMode.NAVIGATION)
         {
            CurrentModeTxt.Text = "Navigation";
         }
         else if (mode == PhoenixInputDevices.Interfaces.InputDeviceMode.PLAYBACK)
         {
            CurrentModeTxt.Text = "Playback";
         }
         else
         {
            CurrentModeTxt.Text = "Ptz";
         }
      }
   }
}
