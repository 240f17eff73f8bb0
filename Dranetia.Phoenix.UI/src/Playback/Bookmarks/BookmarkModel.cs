/*
 * Models one bookmark on a data source at a UTC time, holding an editable name, description, time
 * and lock model. It either starts as a new, temporary bookmark or mirrors a server bookmark
 * object. Assigning SerBookmark copies the server values into local fields, and IsDirty compares
 * those local values back against the server object to tell whether edits remain unsaved. A
 * PropertyObserver on the current Lock re-validates the model and raises the lock-dependent
 * notifications whenever the lock's time range or locked flag changes. Companion audio and
 * metadata bookmarks can be created from a locked bookmark, sharing its GroupId and lock range,
 * and Validate gathers attribute errors into one ValidationResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Utils;
using NodaTime;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    /// <summary>
    /// Equality uses the server Id when one exists, plus time, text and lock. Clone re-derives
    /// server-backed values from SerBookmark rather than copying them.
    /// </summary>
    public class BookmarkModel : SeObservableObject, IEquatable<BookmarkModel>, ICloneable, IBookmark
    {
        /// <summary>
        /// A null value marks a bookmark not yet saved: IsExisting reads it, and IsTemporary
        /// follows because Id comes from it.
        /// </summary>
        private ISerBookmark _serBookmark;
        private ISerDataSource _serDataSource;
        private bool _isDeleting;
        private bool _isEditing;
        private bool _canDelete;
        private bool _hasLockPermission;
        /// <summary>
        /// Starts true so a new bookmark can be edited. Clearing SerBookmark resets it to true.
        /// </summary>
        private bool _canEdit = true;
        private BookmarkModel _audioBookmark;

        /// <summary>
        /// Shared with the audio and metadata companions made by NewAudioLock and NewMetadataLock.
        /// A new bookmark gets a fresh Guid, while an existing one takes the server GroupID or
        /// falls back to its Id.
        /// </summary>
        private string _groupId;
        private string _ownerUpn;
        private bool _isPrivate;
        /// <summary>
        /// Watches whichever object is currently in _lock. The Lock setter unregisters and replaces
        /// it on every change, so a discarded lock no longer calls OnLockChanged.
        /// </summary>
        private PropertyObserver<BookmarkLockModel> _lockObserver;

        private string _name;
        private string _description;
        private DateTime _time;

        private bool _isLoadingThumbnail;
        private System.Windows.Media.Imaging.BitmapSource _thumbnail;
        private DateTime? _thumbnailTimestamp;
        private string _editErrorMessage;
        private SaveBookmarkResultType _saveResult;
        private BookmarkLockModel _lock;
        private bool _ignoreAudioLock;
        private BookmarkModel _metadataBookmark;
        /// <summary>
        /// Builds a new, unsaved bookmark. Time goes through the private setter and its UTC check,
        /// and is assigned before Lock so the unlocked BookmarkLockModel is created with the
        /// bookmark's time.
        /// </summary>
        public BookmarkModel(ISerDataSource dataSource, DateTime time, bool hasLockPermission)
        {
            SerDataSource = dataSource;
            Time = time;
            HasLockPermission = hasLockPermission;
            Lock = new BookmarkLockModel(Time, null);
            GroupId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Builds the model for an existing server bookmark. The data source is set first, then the
        /// SerBookmark setter copies name, description, time, permissions, lock and grouping.
        /// </summary>
        public BookmarkModel(ISerBookmark serBookmark, ISerDataSource dataSource)
        {
            SerDataSource = dataSource;
            SerBookmark = serBookmark;
        }

        /// <summary>
        /// Stays true for a bookmark with no server object. Otherwise it compares each locally
        /// cached value with the server's, so reverting an edit by hand makes it clean again.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (_serBookmark == null)
                {
                    return true;
                }
                if (!string.Equals(_name, _serBookmark.Name) ||
                    !string.Equals(_description, _serBookmark.Description) ||
                    // Clients prior to 3.21.3 didn't send up a group id when saving locked bookmarks, so we need
                    // to include group id in the dirty check so the time gets updated properly when locking.
                    !string.Equals(_groupId, _serBookmark.GroupID) ||
                    // Folded in for convenience. Don't think this changes semantic.
                    (Lock?.IsDirty ?? false))
                {
                    return true;
                }

                // The server time is a string, so it is parsed and converted to UTC before
                // comparing. A string that cannot be parsed is logged and counted as dirty rather
                // than thrown.
                try
                {
                    DateTime dbTime = DateTime.Parse(_serBookmark.Time).ToUniversalTime();
                    if (!_time.Equals(dbTime))
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Validate turns any error recorded here into the fixed AddBookmarkInvalidNameMessage
        /// instead of the attribute's own text.
        /// </summary>
        [StringLength(64)]
        public string Name
        {
            get { return _name; }
            set
            {
                // Only a real change validates, stores and notifies. IsDirty and DisplayName are
                // raised as well because both are computed from _name.
                if (!string.Equals(_name, value))
                {
                    ValidateProperty(value);
                    _name = value;
                    NotifyPropertyChanged();
                    RaisePropertyChanged("IsDirty"); // computed property; ValidationExtension.IsDirty defines it as protected
                    RaisePropertyChanged(nameof(DisplayName));
                }
            }
        }

        /// <summary>
        /// When Name is null or empty, the data source's name at the bookmark time is shown. For
        /// example, an unnamed bookmark shows the source name it had then.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(Name))
                {
                    return Name;
                }
                return DataSourceName;
            }
        }

        [StringLength(255)]
        public string Description
        {
            get { return _description; }
            set
            {
                if (!string.Equals(_description, value))
                {
                    ValidateProperty(value);
                    _description = value;
                    NotifyPropertyChanged();
                    RaisePropertyChanged(nameof(IsDirty)); // computed property; ValidationExtension.IsDirty defines it as protected
                }
            }
        }

        public string Id => _serBookmark?.Id;

        /// <summary>
        /// The setter is private, so only the constructors, the SerBookmark setter and Clone can
        /// move the time. An unchanged value skips both the UTC check and the notifications.
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            private set
            {
                if (!DateTime.Equals(_time, value))
                {
                    value.ThrowIfNotUtc();
                    _time = value;
                    NotifyPropertyChanged();
                    RaisePropertyChanged(nameof(IsDirty)); // computed property; ValidationExtension.IsDirty defines it as protected
                }
            }
        }

        /// <summary>
        /// The name is looked up at the bookmark's own time, not the current one, and is null when
        /// no data source is set.
        /// </summary>
        public string DataSourceName => _serDataSource?.GetNameAtDate(Time);

        public int? DataSourceNumber => _serDataSource?.Number;

        /// <summary>
        /// Returns an empty string rather than null when there is no data source, as SystemId does.
        /// </summary>
        public string DataSourceId => _serDataSource?.ID ?? "";

        /// <summary>
        /// Server values are pushed through the local setters so their validation and notifications
        /// run. Their order matters: Time is set before Lock so the lock is built with the new
        /// time, and Lock is set before IsPrivate because making a bookmark private unlocks it.
        /// </summary>
        public ISerBookmark SerBookmark
        {
            get { return _serBookmark; }
            set
            {
                if (!ReferenceEquals(_serBookmark, value))
                {
                    _serBookmark = value;

                    if (_serBookmark != null)
                    {
                        // Properties that exist in _serBookmark, but are cached locally.
                        // We may need to refresh all NotifyChanges of this ViewModel.
                        Description = _serBookmark.Description;
                        Name = _serBookmark.Name;
                        // We can get formatting information from APIs v3.3.2 or higher, but not 3.2.1
                        // Underlying cause is lack of time zone support prior to 3.3.2
                        // However, Bookmark Time is taken from video bookmarks Time which includes milliseconds
                        Time = DateTime.Parse(_serBookmark.Time).ToUniversalTime();

                        CanDelete = _serBookmark.CanDelete;
                        CanEdit = _serBookmark.CanEdit;
                        Lock = new BookmarkLockModel(_time, _serBookmark.Lock);

                        OwnerUpn = _serBookmark.OwnerUpn;
                        IsPrivate = !OwnerUpn.IsNullOrEmpty();
                        // An empty GroupID falls back to the bookmark's own Id, so such a bookmark
                        // forms a group of one.
                        GroupId = _serBookmark.GroupID.HasValue()
                            ? _serBookmark.GroupID
                            : _serBookmark.Id;
                    }
                    else
                    {
                        // Clearing the server object keeps the local name, description, time,
                        // owner and group. It resets the permissions and gives the model a fresh
                        // unlocked lock at the current time.
                        CanDelete = false;
                        CanEdit = true;
                        Lock = new BookmarkLockModel(_time, null);
                    }

                    NotifyPropertyChanged();
                    // A null property name is the INotifyPropertyChanged signal that every
                    // property changed. This refreshes the computed ones such as Id, IsTemporary,
                    // IsExisting and IsLockable.
                    RaisePropertyChanged(null);
                }
            }
        }

        public ISerDataSource SerDataSource
        {
            get { return _serDataSource; }
            set
            {
                // No other state depends on the data source, so the setter only raises
                // notifications for the properties computed from it.
                if (!ReferenceEquals(_serDataSource, value))
                {
                     _serDataSource = value;
                    
                    // This properties don't exist in _serBookmark, but derived from SerDataSource.

                    // Note that these properties are all backed by _serDataSource.
                    NotifyPropertyChanged(nameof(SystemId));
                    NotifyPropertyChanged(nameof(HasAudio));
                    NotifyPropertyChanged(nameof(AudioDataSourceName));
                    // These are computed values from the bookmarks values, but saved as BookmarkModel values
                    // to reduce clutter in the Bookmark list code
                    NotifyPropertyChanged(nameof(DataSourceId));
                    NotifyPropertyChanged(nameof(DataSourceNumber));
                    NotifyPropertyChanged(nameof(DataSourceName));
                    NotifyPropertyChanged(nameof(SerDataSource));
                }
            }
        }

        /// <summary>
        /// True when there is no server bookmark, or when the server bookmark's Id is null or
        /// empty.
        /// </summary>
        public bool IsTemporary => string.IsNullOrEmpty(Id);

        public bool IsEditing
        {
            get { return _isEditing; }
            set { Set(ref _isEditing, value); }
        }

        public bool IsDeleting
        {
            get { return _isDeleting; }
            set { Set(ref _isDeleting, value); }
        }

        /// <summary>
        /// User can delete an existing bookmark - from the current groups, ignoring audio lock specialness
        /// </summary>
        public bool CanDelete
        {
            get { return _canDelete; }
            set { Set(ref _canDelete, value); }
        }

        /// <summary>
        /// Users can edit an existing bookmark - title, description, lock (even if private), IF it is shared (not another's private bookmark)
        /// </summary>
        public bool CanEdit
        {
            get { return _canEdit; }
            set { Set(ref _canEdit, value); }
        }

        public bool IsLoadingThumbnail
        {
            get { return _isLoadingThumbnail; }
            set { Set(ref _isLoadingThumbnail, value); }
        }

        public System.Windows.Media.Imaging.BitmapSource Thumbnail
        {
            get { return _thumbnail; }
            set { Set(ref _thumbnail, value); }
        }

        public DateTime? ThumbnailTimestamp
        {
            get { return _thumbnailTimestamp; }
            set { Set(ref _thumbnailTimestamp, value); }
        }

        public string EditErrorMessage
        {
            get { return _editErrorMessage; }
            set { Set(ref _editErrorMessage, value); }
        }

        /// <summary>
        /// Backed by _saveResult, which holds the outcome reported for a save.
        /// </summary>
        public SaveBookmarkResultType SerenityResponse
        {
            get { return _saveResult; }
            set { Set(ref _saveResult, value); }
        }

        public string SystemId => _serDataSource?.SystemId ?? "";

        public bool IsAggregated => _serDataSource?.IsAggregated ?? false;

        /// <summary>
        /// Validate copies this validator's messages into its result unchanged, unlike the Name and
        /// Description errors.
        /// </summary>
        [CustomValidation(typeof(BookmarkValidation), "ValidateLock")]
        public BookmarkLockModel Lock
        {
            get { return _lock; }
            set
            {
                // The old value is captured before Set overwrites the field, so the code can tell
                // whether an observer is attached to detach. Whenever _lock is non-null,
                // _lockObserver was created with it.
                BookmarkLockModel oldLockModel = _lock;
                if (Set(ref _lock, value))
                {
                    if (oldLockModel != null)
                    {
                        _lockObserver.UnregisterHandler(x => x.TimeRange);
                        _lockObserver.UnregisterHandler(x => x.IsLocked);
                        _lockObserver = null;
                    }
                    ValidateProperty(value);
                    if (_lock != null)
                    {
                        _lockObserver = new PropertyObserver<BookmarkLockModel>(_lock);
                        _lockObserver.RegisterHandler(x => x.TimeRange, x => OnLockChanged(x));
                        _lockObserver.RegisterHandler(x => x.IsLocked, x => OnLockChanged(x));
                    }
                    // IsLockable, IsLocked, IsDirty and AudioLockIsMissing all read Lock, so they
                    // are re-raised whenever the lock object is replaced.
                    RaiseLockDependentPropertyChanges();
                }
            }
        }

        private void RaiseLockDependentPropertyChanges()
        {
            RaisePropertyChanged(nameof(IsLockable));
            RaisePropertyChanged(nameof(IsLocked));
            RaisePropertyChanged(nameof(IsDirty)); // computed property; ValidationExtension.IsDirty defines it as protected
            RaisePropertyChanged(nameof(AudioLockIsMissing));
        }

        public bool IsLocked { get { return Lock?.IsLocked ?? false; } }

        /// <summary>
        /// For example, a new bookmark with HasLockPermission false is not lockable. An existing
        /// bookmark ignores that flag and uses Lock.IsLockable, and is false when there is no lock.
        /// </summary>
        public bool IsLockable
        {
            get
            {
                // We bypass HasLockPermission for an existing bookmark when admin has not given user sufficient
                // permission. The lock will simply be ignored in this case.

                // HasLockPermission is required to create a new bookmark
                // Existing bookmarks assume you can lock it, and that decision is made
                // on the server if you agree to edit/delete a locked bookmark in certain instances.
                return (SerBookmark == null) ? HasLockPermission : Lock?.IsLockable ?? false;
            }
        }

        public bool HasAudio => _serDataSource?.HasAudio ?? false;

        public bool HasMetadata => _serDataSource?.HasMetadata ?? false;

        /// <summary>
        /// Null when there is no data source or no linked audio source. The name is looked up at
        /// the bookmark's time.
        /// </summary>
        public string AudioDataSourceName => _serDataSource?.AudioDataSource?.GetNameAtDate(Time);

        public bool IsAudio
        {
            get
            {
                var mediaSource = SerDataSource;
                return mediaSource?.DataSourceType == DataSourceType.Audio;
            }
        }

        public bool IsMetadata
        {
            get
            {
                var mediaSource = SerDataSource;
                return mediaSource?.DataSourceType == DataSourceType.Metadata;
            }
        }

        public BookmarkModel AudioBookmark
        {
            get { return _audioBookmark; }
            set
            {
                // AudioLockIsMissing reads AudioBookmark, so it is re-raised when the companion
                // changes.
                if (Set(ref _audioBookmark, value))
                {
                    RaisePropertyChanged("AudioLockIsMissing");
                }
            }
        }
        public bool IgnoreAudioLock
        {
            get { return _ignoreAudioLock; }
            set { Set(ref _ignoreAudioLock, value); }
        }

        public BookmarkModel MetadataBookmark
        {
            get { return _metadataBookmark; }
            set { Set(ref _metadataBookmark, value); }
        }

        public string GroupId
        {
            get { return _groupId; }
            set { Set(ref _groupId, value); }
        }

        public string OwnerUpn
        {
            get { return _ownerUpn; }
            set { Set(ref _ownerUpn, value); }
        }

        public bool IsPrivate
        {
            get { return _isPrivate; }
            set
            {
                // Only a change to true clears the lock, and Lock is dereferenced without a null
                // check. Lock must therefore be set before IsPrivate becomes true, which the
                // SerBookmark setter does.
                if (Set(ref _isPrivate, value) && _isPrivate)
                {
                    Lock.IsLocked = false;
                }
            }
        }

        public bool IsExisting { get { return SerBookmark != null; } }

        public bool AudioLockIsMissing
        {
            // For example, an existing bookmark whose lock has WasLocked true, on a source that
            // has audio but with no AudioBookmark attached, yields true. Removing any one of the
            // four conditions yields false.
            get
            {
                // Bookmarks don't have to reference audio data source.
                // This usually happens when there are audio data sources but not
                // audio overlapping with this bookmark's video data source.
                bool alm = !IsTemporary && // not a new bookmark
                    HasAudio && // audio data source exist
                    AudioBookmark == null && // no audio data source referenced
                    Lock?.WasLocked == true; // bookmark is locked
                if (alm)
                {
                    return true;
                }
                return false;
            }
        }

        public bool MetadataLockIsMissing
        {
            get
            {
                // Mirrors AudioLockIsMissing for the metadata companion and MetadataBookmark.
                var hasError = !IsTemporary && HasMetadata && MetadataBookmark == null && Lock?.WasLocked == true;
                if (hasError)
                {
                    return true;
                }
                return false;
            }
        }



        /// <summary>
        /// Returns null unless this bookmark is locked and its source has a linked audio source.
        /// The nested Lock initializer changes the lock the constructor created rather than
        /// replacing it, so the Lock setter does not run.
        /// </summary>
        public BookmarkModel NewAudioLock()
        {
            if (!IsLocked || !HasAudio || SerDataSource.AudioDataSource == null)
            {
                return null;
            }
            // The companion is temporary with the same time and GroupId. IsLockable stands in for
            // its lock permission, and it copies this lock's time range as locked.
            return new BookmarkModel(SerDataSource.AudioDataSource, Time, IsLockable)
            {
                GroupId = GroupId,
                Lock =
                {
                    IsLocked = true,
                    TimeRange = Lock.TimeRange
                }
            };
        }

        /// <summary>
        /// Same rules as NewAudioLock, using the metadata data source instead of the audio one.
        /// </summary>
        public BookmarkModel NewMetadataLock() 
        {
            if (!IsLocked || !HasMetadata || SerDataSource.MetadataDataSource == null)
            {
                return null;
            }
            return new BookmarkModel(SerDataSource.MetadataDataSource, Time, IsLockable)
            {
                GroupId = GroupId,
                Lock =
                {
                    IsLocked = true,
                    TimeRange = Lock.TimeRange
                }
            };
        }

        /// <summary>
        /// Returns false while a load is running. Otherwise it returns true when there is no image,
        /// no stamp, or the stamp differs from Time, for example after the bookmark time has moved.
        /// </summary>
        public bool ThumbnailNeedsReload()
        {
            if (IsLoadingThumbnail)
            {
                return false;
            }
            if (Thumbnail == null || !ThumbnailTimestamp.HasValue || ThumbnailTimestamp.Value != Time)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs whenever the observed lock's time range or locked flag changes. It clears
        /// IgnoreAudioLock first, then re-validates the whole object so that errors on the lock
        /// appear.
        /// </summary>
        private void OnLockChanged(BookmarkLockModel lockModel)
        {
            IgnoreAudioLock = false;
            
            ValidateObject(); // to get error for repositioning lock bar, when beyond 24 hours, in multi-select scenario
            Log.Debug($"{lockModel}: HasErrors={HasErrors}");

            RaiseLockDependentPropertyChanges();
        }

        /// <summary>
        /// Any Name or Description error becomes one fixed localized message each, while Lock
        /// errors keep their own text. Each failing property is named once, in the order Name,
        /// Description, Lock. For example, two Name errors and one Lock error give three messages
        /// joined by newlines and the members [Name, Lock].
        /// </summary>
        public ValidationResult Validate()
        {
            List<string> errorStrings = new List<string>();
            List<string> propertyNames = new List<string>();

            bool ok = ValidateObject();
            if (!ok && HasErrors)
            {
                bool firstError = false;
                foreach (string name in GetErrors(nameof(Name)))
                {
                    Log.Debug(name);
                    errorStrings.Add(PhoenixStrings.AddBookmarkInvalidNameMessage);
                    if (!firstError)
                    {
                        propertyNames.Add(nameof(Name));
                        firstError = true;
                    }
                }

                firstError = false;
                foreach (string name in GetErrors(nameof(Description)))
                {
                    Log.Debug(name);
                    errorStrings.Add(PhoenixStrings.AddBookmarkInvalidDescriptionMessage);
                    if (!firstError)
                    {
                        propertyNames.Add(nameof(Description));
                        firstError = true;
                    }
                }

                firstError = false;
                foreach (string errorStr in GetErrors(nameof(Lock)))
                {
                    Log.Debug(errorStr);
                    errorStrings.Add(errorStr);
                    if (!firstError)
                    {
                        propertyNames.Add(nameof(Lock));
                        firstError = true;
                    }
                }
            }

            // No collected message means Success, even if ValidateObject returned false without
            // HasErrors being set.
            if (errorStrings.Count > 0)
            {
                return new ValidationResult(string.Join(Environment.NewLine, errorStrings),
                    propertyNames);
            }
            return ValidationResult.Success;
        }

        public override string ToString()
        {
            return $"[BookmarkModel {Time}: \"{Name}\" \"{Description}\", Source=\"{DataSourceName}\", Id=\"{Id}\" Owner=\"{OwnerUpn}\"]";
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BookmarkModel);
        }

        public bool Equals(BookmarkModel that)
        {
            if (that is null)
            {
                return false;
            }

            // Ids are compared only when this instance has a server bookmark. A temporary bookmark
            // can therefore equal an existing one whose time, text and lock match.
            if (SerBookmark != null && !String.Equals(Id, that.Id))
            {
                return false;
            }

            if (Time != that.Time ||
                !String.Equals(Description, that.Description) ||
                !String.Equals(Name, that.Name) ||
                !Lock.Equals(that.Lock))
            {
                return false;
            }

            return true;
        }
        

        public override int GetHashCode()
        {
            // Saved bookmarks hash by Id, matching the Id check in Equals. Temporary ones fall
            // back to base.GetHashCode.
            return Id == null ? base.GetHashCode() : Id.GetHashCode();
        }

        public object Clone()
        {
            // The initializer runs after the constructor has applied SerBookmark, so GroupId here
            // overrides the value derived from the server. Thumbnail and the companion bookmarks
            // are shared by reference.
            BookmarkModel clone = new BookmarkModel(SerBookmark, SerDataSource)
            {
                Thumbnail = Thumbnail,
                IsEditing = IsEditing,
                IsDeleting = IsDeleting,
                HasLockPermission = HasLockPermission,
                AudioBookmark = AudioBookmark,
                IgnoreAudioLock = IgnoreAudioLock,
                MetadataBookmark = MetadataBookmark,
                GroupId = GroupId,
            };
            // With no server bookmark, the constructor's SerBookmark setter sees no change and
            // does nothing. The clone's Lock is therefore null until this branch assigns the same
            // lock instance.
            if (SerBookmark == null)
            {
                // Only temporary bookmark needs a copy of edited values (time, name, etc.)
                // Otherwise, all derived from SerBookmark.
                clone.Description = Description;
                clone.Name = Name;
                clone.Time = Time;
                clone.Lock = Lock;
            }
            return clone;
        }

        public bool HasLockPermission
        {
            get { return _hasLockPermission; }
            set
            {
                // IsLockable reads this flag for new bookmarks, so it is re-raised on change.
                if (Set(ref _hasLockPermission, value))
                {
                    RaisePropertyChanged(nameof(IsLockable));
                }
            }
        }
    }
}
