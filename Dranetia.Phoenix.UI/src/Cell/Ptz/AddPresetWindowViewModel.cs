/*
 * Backs the dialog that adds a PTZ preset, either by device index or as a named digital preset
 * taken from the camera's current immersive position. The constructor wires the commands and reads
 * the allowed index range from the controller's presets component. Saving follows one guarded
 * async path: validate the input and call the controller. On success it closes the dialog and
 * refreshes the cell context menu; on failure it shows the error flag. Cancel only closes the
 * dialog.
 */
using GalaSoft.MvvmLight.Command;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Common.Resources;
using System.ComponentModel.DataAnnotations;
using System;
using System.Diagnostics.CodeAnalysis;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
  public class AddPresetWindowViewModel : SeViewModelBase
  {
    private readonly IGlobalWindowManager _globalWindowManager;
    private readonly IPtzController _ptzController;
    private readonly ICellContextMenuViewModel _cellConcextMenuViewModel;

    private bool _isSaveInProgress;
    private string _name;
    private string _description;
    private string _warningMessage;
    private bool _isWarningVisible;
    private bool _isErrorVisible;
    private string _presetEntryLabel;
    private int _minIndex;
    private int _maxIndex;
    private bool _addPresetViaIndex;
    /// <summary>
    /// Defaults to 1 and is checked against MinIndex and MaxIndex only on save.
    /// </summary>
    private int _index = 1;

    public AddPresetWindowViewModel(
      IPtzController ptzController,
      IGlobalWindowManager globalWindowManager,
      ICellContextMenuViewModel cellConcextMenuViewModel,
      bool addViaIndex = false )
    {
      _globalWindowManager = globalWindowManager;
      _ptzController = ptzController;
      _cellConcextMenuViewModel = cellConcextMenuViewModel;
      AddPresetCommand = new AsyncDelegateCommand(ExecuteAddPresetCommand);
      CancelCommand = new RelayCommand(ExecuteCancelCommand);
      Name = "";
      AddPresetViaIndex = addViaIndex;
      // Runs synchronously by waiting on the task's Result, so the constructor returns only after
      // the controller reports the range.
      GetPresetIndexLimits();
    }

    public string Name
    {
      get { return _name; }
      set { Set(ref _name, value); }
    }

    public string Description
    {
      get { return _description; }
      set { _description = value; NotifyPropertyChanged(); }
    }

    public string WarningMessage
    {
      get { return _warningMessage; }
      set { _warningMessage = value; NotifyPropertyChanged(); }
    }

    public bool IsWarningVisible
    {
      get { return _isWarningVisible; }
      set
      {
        Set(ref _isWarningVisible, value);
      }
    }

    public bool IsErrorVisible
    {
      get { return _isErrorVisible; }
      set
      {
        if (_isErrorVisible != value)
        {
          _isErrorVisible = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The getter always recomputes the label from AddPresetViaIndex, so a value given to the
    /// setter is overwritten on the next read.
    /// </summary>
    public string PresetEntryLabel
    {
      get
      {
        if (AddPresetViaIndex)
        {
          _presetEntryLabel = PhoenixStrings.AddPresetWindowIndexLabel; 
        }
        else
          _presetEntryLabel = PhoenixStrings.AddPresetWindowNameLabel;
        return _presetEntryLabel;
      }

      set
      {
        Set(ref _presetEntryLabel, value);
      }
    }

    /// <summary>
    /// ValidateOnSave does not consult this attribute; it compares Index with MinIndex and
    /// MaxIndex.
    /// </summary>
    [Range(1, 255)]
    public int Index
    {
      get { return _index; }
      set { Set(ref _index, value); }
    }

    public int MinIndex
    {
      get { return _minIndex; }
      set { Set(ref _minIndex, value); }
    }
    public int MaxIndex
    {
      get { return _maxIndex; }
      set { Set(ref _maxIndex, value); }
    }

    public bool AddPresetViaIndex
    {
      get { return _addPresetViaIndex; }
      set { Set(ref _addPresetViaIndex, value); }
    }

    public bool IsSaveInProgress
    {
      get { return _isSaveInProgress; }
      set { Set(ref _isSaveInProgress, value); }
    }

    public AsyncDelegateCommand AddPresetCommand { get; private set; }
    public RelayCommand CancelCommand { get; private set; }

    /// <summary>
    /// A second call while a save is running returns at once. Error and warning state are cleared
    /// first, and the finally block releases the guard even when the controller throws.
    /// </summary>
    internal async Task ExecuteAddPresetCommand()
    {
      if (IsSaveInProgress)
      {
        return;
      }

      IsErrorVisible = false;
      WarningMessage = "";
      IsSaveInProgress = true;
      try
      {
        if (ValidateOnSave())
        {
          bool isSaved = false;
          if(AddPresetViaIndex)
          {
            isSaved = await _ptzController.PresetsAndPatterns.AddPreset(Index);
          }
          else
          {
            // The digital preset stores the immersive X, Y and Z fetched just before saving,
            // together with the untrimmed Name and the Description.
            var ptzState = await _ptzController.GetPtzStateAsync();
            isSaved = await _ptzController.PresetsAndPatterns.AddDigitalPreset(Name, ptzState.ImmersiveCoordinate.X, ptzState.ImmersiveCoordinate.Y, ptzState.ImmersiveCoordinate.Z, Description);
          }

          if (isSaved)
          {
            // Closing and the menu refresh are both awaited, so IsSaveInProgress stays true until
            // both finish.
            await CloseAddPresetWindow();
            await _cellConcextMenuViewModel.UpdatePtzContextMenu();
          }
          else
          {
            IsErrorVisible = true;
          }
        }
      }
      finally
      {
        IsSaveInProgress = false;
      }
    }

    private async void ExecuteCancelCommand()
    {
      await CloseAddPresetWindow();
    }

    /// <summary>
    /// Returns false at the first failed rule, with a warning message set. Index example: with a
    /// range of 1..16, Index 20 fails. Name example: "   " trims to empty and fails, and a name
    /// whose trimmed length is 65 fails the 64-character limit.
    /// </summary>
    private bool ValidateOnSave()
    {
      IsWarningVisible = false;
      if (AddPresetViaIndex)
      {
        //preset index validation
        if (Index < MinIndex || Index > MaxIndex)
        {
          IsWarningVisible = true;
          WarningMessage = PhoenixStrings.IndexFieldRangeValidation;
          return false;
        }
      }
      else
      {
        //preset name validation
        string trimmedName = string.Empty;
        if (!string.IsNullOrEmpty(Name))
          trimmedName = Name.Trim();
        if (string.IsNullOrEmpty(trimmedName))
        {
          IsWarningVisible = true;
          WarningMessage = PhoenixStrings.NameEmptyFieldValidation;
          return false;
        }
        else if (trimmedName.Length > 64)
        {
          IsWarningVisible = true;
          WarningMessage = PhoenixStrings.AddPresetNameMaximumLength;
          return false;
        }
      }
      return true;
    }

    private async Task CloseAddPresetWindow()
    {
      // Closes open AddPresetWindow instances through the window manager.
      await _globalWindowManager.CloseOpenedWindows<AddPresetWindow>(true);
    }

    private void GetPresetIndexLimits()
    {
      var presetIndexRangeTask = _ptzController.PresetsAndPatterns.GetPresetIndexRange();
      Task.WhenAll(new Task[] { presetIndexRangeTask });
      var presetIndexRange = presetIndexRangeTask.Result;
      // The limits are the smallest and largest values in the collection the controller returns.
      MinIndex = presetIndexRange.Min<int>();
      MaxIndex = presetIndexRange.Max<int>();
    }
  }
}
