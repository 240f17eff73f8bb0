/*
 * Exports the configured system list to an XML file. BrowseCommand fills FolderPath through the
 * window manager's folder dialog. ExportSystemsCommand is enabled only when a folder is set and
 * the file name is present and valid. When it runs, it cleans the file name, adds the extension,
 * serializes every site to the combined path and closes with DialogResult set to true. A failure
 * leaves the dialog open and shows the exception message. CancelCommand closes without touching
 * DialogResult, so the window reports false.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Path = System.IO.Path;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
  public class ExportSystemListWindowViewModel : SeViewModelBase
  {
    private const string XML_FILE_EXTENSION = ".xml";

    private readonly bool _isInEditMode;
    private readonly ConfigurationModel _modelToExport;
    private readonly IGlobalWindowManager _globalWindowManager;
    private string _fileName = string.Empty;

    private string _errorMessage = string.Empty;
    private string _folderPath = string.Empty;
    private string _fileWithPath = string.Empty;

    public bool? DialogResult { get; set; } = false;

    public ExportSystemListWindowViewModel(IGlobalWindowManager globalWindowManager,
      ConfigurationModel modelToExport, bool isInEditMode)
    {
      _globalWindowManager = globalWindowManager;
      _modelToExport = modelToExport;
      _isInEditMode = isInEditMode;

      ExportSystemsCommand =
        new RelayCommand<ICloseable>(ExecuteExportSystemsCommand, CanExecuteExportSystemsCommand);
      CancelCommand = new RelayCommand<ICloseable>(ExecuteCancelCommand);
      BrowseCommand = new RelayCommand(ExecuteBrowseCommand);
    }

    public RelayCommand<ICloseable> ExportSystemsCommand { get; private set; }
    public RelayCommand<ICloseable> CancelCommand { get; private set; }
    public RelayCommand BrowseCommand { get; private set; }

    public bool IsInEditMode
    {
      get { return _isInEditMode; }
    }
    
    [StringLength(200)]
    [Required(AllowEmptyStrings = false, ErrorMessage = "File Name is required")]
    public string FileName
    {
      get
      {
        return _fileName;
      }
      // Validation runs on the incoming value before it is stored, so errors describe the text
      // just entered; an unchanged value skips both validation and notification.
      set
      {
        if (_fileName == value)
        {
          return;
        }
        
        ValidateProperty(() => FileName, value);
        _fileName = value;
        NotifyPropertyChanged("FileName");
      }
    }
    
    public string ErrorMessage
    {
      get
      {
        return _errorMessage;
      }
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

    public string FolderPath
    {
      get
      {
        return _folderPath;
      }
      set
      {
        _folderPath = value;
        NotifyPropertyChanged("FolderPath");
      }
    }

    public string FileWithPath
    {
      get
      {
        return _fileWithPath;
      }
      set
      {
        Set(ref _fileWithPath, value, false);
      }
    }

    private bool CanExecuteExportSystemsCommand(ICloseable closable)
    {
      if (HasErrors || string.IsNullOrEmpty(FolderPath) || string.IsNullOrEmpty(FileName))
      {
        return false;
      }

      return true;
    }

    private void ExecuteExportSystemsCommand(ICloseable closeable)
    {
      ErrorMessage = string.Empty;
      // Validating again here catches an empty name that was never typed into, since the setter
      // only validates on change.
      ValidateProperty(() => FileName, value: FileName);

      if (HasErrors)
      {
        return;
      }

      try
      {
        // Each of the characters \ / : * ? " < > | becomes a dot, so "site/list" turns into
        // "site.list"; assigning through the setter revalidates and refreshes the bound text.
        FileName = Regex.Replace(FileName, "[\\\\\\/:\\*\\?\"<>|]", ".");

        // The check looks anywhere in the name, so any name already containing .xml, not only one
        // ending with it, gets no suffix, while "systems" becomes "systems.xml".
        if (!FileName.Contains(XML_FILE_EXTENSION))
        {
          FileName += XML_FILE_EXTENSION;
        }

        FileWithPath = Path.Combine(FolderPath, FileName);
        var systems = _modelToExport.Sites.ToList();
        SerializationUtils.SerializeToFile(FileWithPath, systems, true);
      }
      catch (Exception e)
      {
        // The exception text is shown and DialogResult stays false, leaving the window open for
        // another try with the cleaned name kept.
        ErrorMessage = e.Message;
        return;
      }

      DialogResult = true;
      closeable?.Close();
    }

    private void ExecuteCancelCommand(ICloseable closeable)
    {
      closeable?.Close();
    }

    private void ExecuteBrowseCommand()
    {
      // Whatever the folder dialog returns replaces FolderPath. The setter has no equality check,
      // so it notifies even when the folder is unchanged.
      FolderPath = _globalWindowManager.ShowSelectFolderDialog(null);
    }
  }
}
