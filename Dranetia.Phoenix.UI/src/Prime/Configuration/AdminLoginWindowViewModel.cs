/*
 * Runs the admin login dialog. LoginCommand is enabled only while Username.HasValue() holds and
 * validation reports no errors. When it runs, it validates the username and checks the credentials
 * through the login manager. On success it clears the password and closes the window with
 * DialogResult set to true; on failure it shows an error and clears and refocuses the password
 * box. AdminLoginWindow copies DialogResult onto the window while it closes, so the dialog reports
 * false unless a login succeeded.
 */
using System.ComponentModel.DataAnnotations;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
  public class AdminLoginWindowViewModel : SeViewModelBase
  {
    private readonly ILoginManager _loginManager;
    private readonly IGlobalWindowManager _globalWindowManager;
    private string _errorMessage;

    private string _username = string.Empty;

    public bool? DialogResult { get; set; } = false;

    public AdminLoginWindowViewModel(IGlobalWindowManager globalWindowManager,
      ILoginManager loginManager)
    {
      _globalWindowManager = globalWindowManager;
      _loginManager = loginManager;
      LoginCommand = new RelayCommand<object>(ExecuteLoginCommand, CanExecuteLogin);
    }

    public RelayCommand<object> LoginCommand { get; private set; }

    [StringLength(64)]
    [Required(AllowEmptyStrings = false, ErrorMessage = "Username is required")]
    public string Username
    {
      get { return _username; }
      set { Set(ref _username, value); }
    }

    public string ErrorMessage
    {
      get { return _errorMessage; }
      set { Set(ref _errorMessage, value, false); }
    }

    public ILoginManager LoginManager
    {
      get { return _loginManager; }
    }

    private bool CanExecuteLogin(object parameters)
    {
      return Username.HasValue() && !HasErrors;
    }

    private void ExecuteLoginCommand(object parameters)
    {
      // The command parameter must be an object array with the password source at index 0 and the
      // closable window at index 1; any other shape makes these casts throw.
      var arguments = (object[])parameters;
      var passwordProvider = (IHaveMaskedText)arguments[0];
      var closable = (ICloseable)arguments[1];

      // Cleared first so a message from an earlier failed attempt does not remain on screen while
      // this attempt is checked.
      ErrorMessage = string.Empty;

      // Validating here as well as in CanExecuteLogin catches a username that has never been
      // validated, such as the initial empty string.
      ValidateProperty(() => Username, Username);

      if (HasErrors)
      {
        return;
      }

      if (LoginManager.IsAdminCredentials(Username, passwordProvider.MaskedText))
      {
        LoginAsLocalAdminSucceeded(closable, passwordProvider);
        return;
      }

      LoginAsLocalAdminFailed(passwordProvider);
    }
    
    private void LoginAsLocalAdminFailed(IHaveMaskedText passwordProvider)
    {
      ErrorMessage = PhoenixStrings.Unauthenticated;

      // A null password source still leaves the error message shown, but nothing is cleared or
      // refocused.
      if (passwordProvider != null)
      {
        passwordProvider.Clear();
        passwordProvider.SetFocus();
      }
    }

    private void LoginAsLocalAdminSucceeded(ICloseable closable, IHaveMaskedText passwordProvider)
    {
      ErrorMessage = string.Empty;

      passwordProvider?.Clear();

      // DialogResult has to be set before Close, because AdminLoginWindow reads it in its closing
      // handler; with a null closable the result stays false and the window stays open.
      if (closable != null)
      {
        DialogResult = true;
        closable.Close();
      }
    }
  }
}
