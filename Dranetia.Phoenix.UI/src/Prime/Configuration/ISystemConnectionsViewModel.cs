/*
 * Defines the bindable contract for a view model that edits a list of systems held in a
 * ConfigurationModel, with a separate model for the last saved state. Commands cover adding,
 * editing, deleting, importing and exporting systems, and choosing between a local file and a
 * shared configuration. Several commands take an ICloseable argument. Property changes reach
 * bindings through INotifyPropertyChanged.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.UI.Login;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
	public interface ISystemConnectionsViewModel : INotifyPropertyChanged
	{
		RelayCommand AddSystemCommand { get; }
		ConfigurationModel ConfigurationModel { get; }
		AsyncDelegateCommand<ICloseable> ConfirmationButtonCommand { get; }
		AsyncDelegateCommand<ICloseable> CreateNewFileCommand { get; }
		/// <summary>
		/// Takes a non-generic IList, so one call can pass several items of any element type.
		/// </summary>
		RelayCommand<System.Collections.IList> DeleteSystemCommand { get; }
		IAsyncCommand EditSystemCommand { get; }
		RelayCommand ExportSystemsCommand { get; }
		RelayCommand ImportSystemsCommand { get; }
		AsyncDelegateCommand<object> LoadSharedConfigurationCommand { get; }
		ILoginManager LoginManager { get; }
		AsyncDelegateCommand<ICloseable> OverwriteWithLocalFileCommand { get; }
		RelayCommand<SelectionChangedEventArgs> SelectionChangedCommand { get; }
		AsyncDelegateCommand<ICloseable> UseLocalFileCommand { get; }

		bool IsDirty { get; }
		bool IsHandlingMasterListWarning { get; }
		bool IsInitialConfiguration { get; set; }
		bool IsSystemsListLoading { get; }
		MasterListWarningsModel MasterListWarningsModel { get; }
		ConfigurationModel LastSavedConfigurationModel { get; }
		string SharedSystemsConfigPathPasswordObscured { get; }

		bool MustLogout { get; }

		/// <summary>
		/// Asynchronous, and the bool result is the only outcome the caller receives.
		/// </summary>
		Task<bool> SaveCurrentConfiguration(object obj);
		void LoadConfigurationModel();
	}
}
