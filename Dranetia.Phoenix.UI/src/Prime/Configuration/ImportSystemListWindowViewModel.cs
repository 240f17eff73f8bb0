/*
 * Drives a dialog that imports a list of system configurations from an XML file into a given
 * ConfigurationModel. Browsing picks a file and loads it at once. The loaded list is
 * de-duplicated, and each imported entry's ServerAddress is compared with the target's existing
 * sites to build the conflict list and the counts the view binds to. The import command works in
 * one of two ways: it clears the target's sites and merges the list in, or it first swaps in each
 * conflicting entry the user ticked and then merges. If the target is the login manager's own
 * configuration, it is saved afterwards, and the dialog closes with a true result only when that
 * save does not fail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    public class ImportSystemListWindowViewModel : SeViewModelBase
    {
        private const string XML_FILE_EXTENSION = ".xml";
        private readonly ILoginManager _loginManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private string _errorMessage = string.Empty;
        private string _importFilePath = string.Empty;
        private int _numberOfImportSystems;
        private int _numberOfConflictingImportSystems;
        private int _numberOfCurrentSystems;

        private bool _doMergeImport;
        private bool _showMergeOptions;

        /// <summary>
        /// Imported entries whose ServerAddress matches a site already in the target, each paired
        /// with an import choice; it stays null until a file is analyzed against a non-empty
        /// target.
        /// </summary>
        private List<DuplicateSiteModel> _duplicateSystems;

        private List<SystemConfigurationModel> _siteModelList; 

        /// <summary>
        /// The configuration whose Sites collection the import edits directly.
        /// </summary>
        private readonly ConfigurationModel _modelToImportInto;

        public ImportSystemListWindowViewModel(IGlobalWindowManager globalWindowManager, ILoginManager loginManager, ConfigurationModel modelToImportInto) 
        {
            _globalWindowManager = globalWindowManager;
            _loginManager = loginManager;
            _modelToImportInto = modelToImportInto;

            ImportSystemsCommand = new RelayCommand<ICloseable>(ExecuteImportSystemsCommand, CanExecuteImportSystemsCommand);
            CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand);
            BrowseCommand = new RelayCommand(ExecuteBrowseCommand);
            ClearImportCommand = new RelayCommand(ExecuteClearImportCommand);
            ToggleAllCommand = new RelayCommand<bool>(ExecuteToggleAllCommand);            
        }

        public RelayCommand<ICloseable> ImportSystemsCommand { get; private set; }
        public RelayCommand<ICloseable> CancelCommand { get; private set; }
        public RelayCommand BrowseCommand { get; private set; }
        public RelayCommand ClearImportCommand { get; private set; }
        public RelayCommand<bool> ToggleAllCommand { get; private set; }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set 
            {
                if (_errorMessage == value)
                {
                    return;
                }
                _errorMessage = value;
                NotifyPropertyChanged("ErrorMessage");
            }
        }

        [Required(AllowEmptyStrings = false, ErrorMessage = "File Name is required")]
        [StringLength(200)]
        public string ImportFilePath 
        {
            get { return _importFilePath; }
            set 
            {
                _importFilePath = value;
                NotifyPropertyChanged("ImportFilePath");
            }
        }

        public int NumberOfConflictingImportSystems
        {
            get { return _numberOfConflictingImportSystems; }
            set
            {
                _numberOfConflictingImportSystems = value;
                NotifyPropertyChanged("NumberOfConflictingImportSystems");
            }
        }

        public int NumberOfImportSystems 
        {
            get
            {
                return _numberOfImportSystems;
            }
            set 
            {
                _numberOfImportSystems = value;
                NotifyPropertyChanged("NumberOfImportSystems");
            }
        }

        public int NumberOfCurrentSystems
        {
            get { return _numberOfCurrentSystems; }
            set
            {
                _numberOfCurrentSystems = value;
                NotifyPropertyChanged("NumberOfCurrentSystems");
            }
        }

        public bool DoMergeImport
        {
            get { return _doMergeImport; }
            set
            {
                _doMergeImport = value;
                NotifyPropertyChanged("DoMergeImport");
            }
        }

        public bool ShowMergeOptions
        {
            get { return _showMergeOptions; }
            set
            {
                _showMergeOptions = value;
                NotifyPropertyChanged("ShowMergeOptions");
            }
        }

        public List<DuplicateSiteModel> DuplicateSystems
        {
            get { return _duplicateSystems; }
            private set
            {
                _duplicateSystems = value;
                NotifyPropertyChanged("DuplicateSystems");
            }
        }

        public List<SystemConfigurationModel> SiteModelList 
        {
            get { return _siteModelList; }
            private set
            {
                _siteModelList = value;
                NotifyPropertyChanged("SiteModelList");
            }
        }

        /// <summary>
        /// Disabled while validation errors exist or no entries are loaded; when SiteModelList is
        /// null, the lifted comparison null &gt; 0 is false, so this returns false just as for an
        /// empty list.
        /// </summary>
        private bool CanExecuteImportSystemsCommand(ICloseable closable) 
        {
            if (HasErrors || !(SiteModelList?.Count > 0))
            {
                return false;
            }
            return true;
        }

        private void ExecuteImportSystemsCommand(ICloseable closeable) 
        {
            ErrorMessage = string.Empty;

            // Merge mode keeps the existing sites and swaps in only ticked conflicts, while
            // replace mode discards every current site first.
            if (DoMergeImport)
            {
                ImportAndMergeSystems(closeable);
            }
            else
            {
                ImportAndReplaceSystems(closeable);
            }

            // The target has already been changed in memory here; it is persisted only when it is
            // the login manager's configuration, and a failed save returns before DialogResult is
            // set, leaving the dialog open.
            if (_modelToImportInto == _loginManager.ConfigurationModel)
            {
                if (!_loginManager.SaveConfiguration(_loginManager.ConfigurationModel))
                {
                    var model = new ErrorDialogViewModel(PhoenixStrings.ImportSiteListTitle, PhoenixStrings.ImportFailedToSaveToLoginManager);
                    _globalWindowManager.ShowErrorDialog(model);
                    return;
                }
            }

            if (closeable != null)
            {
                closeable.DialogResult = true;
                closeable.Close();
            }            
        }

        /// <summary>
        /// For each ticked conflict, the existing site with the same ServerAddress is removed and
        /// the imported model is added in its place. Unticked conflicts keep the existing entry as
        /// it is before the whole import list is passed to MergeSystemsList.
        /// </summary>
        private void ImportAndMergeSystems(ICloseable closeable)
        {
            foreach (DuplicateSiteModel ds in DuplicateSystems)
            {
                if (ds.SelectedForImport)
                {
                    var existingSite = _modelToImportInto.Sites.FirstOrDefault(s => s.ServerAddress == ds.SiteModel.ServerAddress);
                    _modelToImportInto.Sites.Remove(existingSite);
                    _modelToImportInto.Sites.Add(ds.SiteModel);
                }
            }
            ConfigurationFileHelper.MergeSystemsList(SiteModelList, _modelToImportInto);
        }

        /// <summary>
        /// Every current site is removed before merging, so the result holds only what
        /// MergeSystemsList adds from the import list.
        /// </summary>
        private void ImportAndReplaceSystems(ICloseable closeable)
        {
            _modelToImportInto.Sites.Clear();
            ConfigurationFileHelper.MergeSystemsList(SiteModelList, _modelToImportInto);
        }

        /// <summary>
        /// Reads the file at ImportFilePath; any exception from the helper passes to the caller,
        /// where LoadAndAnalyze catches it.
        /// </summary>
        public IList<SystemConfigurationModel> Load() 
        {
           return ConfigurationFileHelper.LoadSystemsList(ImportFilePath);
        }
        
        private void ExecuteCancelCommand(ICloseable closeable) 
        {
            if (closeable != null)
            {
                closeable.Close();
            }
        }
        /// <summary>
        /// Setting ImportFilePath loads nothing by itself, so analysis starts here right after the
        /// dialog returns; a load failure is handled inside LoadAndAnalyze.
        /// </summary>
        private void ExecuteBrowseCommand() 
        {
            ImportFilePath = _globalWindowManager.ShowOpenFileDialog(PhoenixStrings.ImportSitesOpenFileDialogTitle,
                XML_FILE_EXTENSION, string.Format("{0}|*.xml", PhoenixStrings.ImportSitesOpenFileDialogFilterText));
            LoadAndAnalyze();
        }

        /// <summary>
        /// The path, counts, merge visibility and SiteModelList are reset; DuplicateSystems
        /// keeps its previous contents.
        /// </summary>
        private void ExecuteClearImportCommand() 
        {
            ImportFilePath = string.Empty;
            SiteModelList = new List<SystemConfigurationModel>();
            NumberOfImportSystems = 0;
            NumberOfConflictingImportSystems = 0;
            NumberOfCurrentSystems = 0;
            ShowMergeOptions = false;
        }

        /// <summary>
        /// Sets every conflict's flag to the given value, acting on the list built by the last
        /// analysis against a non-empty target.
        /// </summary>
        private void ExecuteToggleAllCommand(bool parameter)
        {
            DuplicateSystems.ForEach(ds => ds.SelectedForImport = parameter);
        }

        /// <summary>
        /// Example: the target has 3 sites and the file has 5 entries, 2 of which share an address
        /// with the target. That gives 2 conflicts, 5 import systems and 3 current systems, with
        /// ShowMergeOptions true.
        /// </summary>
        private void LoadAndAnalyze()
        {
            try
            {
                SiteModelList = Load().ToList();
                RemoveDuplicatesFromImports();
            }
            catch (Exception e)
            {
                // An unreadable or invalid file yields an empty list instead of failing the
                // browse, so the counts drop to zero and CanExecuteImportSystemsCommand returns
                // false.
                Log.InfoException(e);
                SiteModelList = new List<SystemConfigurationModel>();
            }            

            // With an empty target nothing can conflict, so merge mode is switched off and
            // DuplicateSystems keeps whatever it held before.
            if (_modelToImportInto.Sites.Count > 0)
            {
                // Conflicts are matched on ServerAddress alone; other fields of the two models are
                // not compared.
                List<SystemConfigurationModel> conflictingLists = SiteModelList.Where(s => _modelToImportInto.Sites.Any(s2 => s2.ServerAddress == s.ServerAddress)).ToList();

                DuplicateSystems = conflictingLists.Select(s => new DuplicateSiteModel(s)).ToList();
                NumberOfConflictingImportSystems = DuplicateSystems.Count;
            }
            else
            {
                DoMergeImport = false;
            }

            NumberOfImportSystems = SiteModelList.Count;
            NumberOfCurrentSystems = _modelToImportInto.Sites.Count;

            // Merge choices only matter when both sides have entries, so a zero count on either
            // side hides them.
            ShowMergeOptions = NumberOfImportSystems > 0 && NumberOfCurrentSystems > 0;
        }
        /// <summary>
        /// Distinct uses SystemConfigurationModel's own equality, so only entries that type treats
        /// as equal are dropped; two entries sharing a ServerAddress but otherwise differing may
        /// both remain.
        /// </summary>
        private void RemoveDuplicatesFromImports()
        {
            SiteModelList = SiteModelList.Distinct().ToList();
        }
    }

        /// <summary>
        /// Wraps one conflicting imported site with a checkbox flag that starts false, so
        /// ImportAndMergeSystems swaps a conflict in only after the user ticks it.
        /// </summary>
        public class DuplicateSiteModel : SeObservableObject 
    {
        private SystemConfigurationModel _siteModel;

        private bool _selectedForImport;

        public DuplicateSiteModel(SystemConfigurationModel siteModel) 
        {
            _siteModel = siteModel;
        }

        public SystemConfigurationModel SiteModel 
        {
            get { return _siteModel; }
            set
            {
                _siteModel = value;
                NotifyPropertyChanged("SiteModel");
            }
        }

        public bool SelectedForImport
        {
            get { return _selectedForImport; }
            set 
            {
                _selectedForImport = value;
                NotifyPropertyChanged("SelectedForImport");
            }
        }
    }        
}
