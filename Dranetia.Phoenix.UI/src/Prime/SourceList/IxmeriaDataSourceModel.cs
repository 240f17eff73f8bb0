/*
 * Adapts a raw ISerDataSource into the shared DataSourceModel for UI binding and data-contract
 * serialization. The constructor copies the source's fields into model properties, ID aliases
 * DataSourceID with its own change notification, and equality goes by name, ID and number. Clone
 * and the two CopyTo overloads move the editable fields, name and ID to another model and name and
 * number back to the raw source, so edits made on a copy can be written back.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Serenity.Interfaces;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// A class that represents an IXMERIA data source domain model
    /// </summary>
    [DataContract]
    public class IxmeriaDataSourceModel : DataSourceModel
    {
        #region Private Members
        /// <summary>
        /// Raw source the properties were copied from; within this class only the constructor calls
        /// UpdateProperties, so replacing it through SerDataSource does not recopy them.
        /// </summary>
        private ISerDataSource _serDataSource;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves the source null and every property at its default.
        /// </summary>
        public IxmeriaDataSourceModel()
        {
        }

        public IxmeriaDataSourceModel(ISerDataSource serDataSource)
        {
            _serDataSource = serDataSource;
            UpdateProperties();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// This runs as a virtual call from the constructor, so an override executes before the
        /// derived constructor body and must not rely on fields that body sets.
        /// </summary>
        protected virtual void UpdateProperties()
        {
            if (_serDataSource != null)
            {
                Name = _serDataSource.Name;
                ID = _serDataSource.ID;
                SystemID = _serDataSource.SystemId;
                Number = _serDataSource.Number;
                IsOnline = _serDataSource.IsOnline;
                Ptz = _serDataSource.IsPTZ;
                DeviceType = _serDataSource.DeviceInfo.DeviceType;
                IsAuthenticated = _serDataSource.IsAuthenticated;
                IPAddress = _serDataSource.IP;
                // IsLinked is true whenever the source supplies a linked PTZ list, even an empty
                // one; a null list leaves LinkedPtzInfoList null and IsLinked false.
                LinkedPtzInfoList = _serDataSource.LinkedPtzInfo?.Select(lpi => new LinkedPtzInfoModel(lpi.IP, lpi.Name)).ToList();
                IsLinked = (LinkedPtzInfoList != null);
                Recorded = _serDataSource.Recorded;
                Recording = _serDataSource.Recording;
            }
        }
        #endregion
        #region Public Properties

        public ISerDataSource SerDataSource
        {
            get { return _serDataSource; }
            set { Set(ref _serDataSource, value, nameof(SerDataSource)); }
        }

        /// <summary>
        /// Required with AllowEmptyStrings false makes validation reject null, empty and
        /// whitespace-only names.
        /// </summary>
        [DataMember]
        [Required(AllowEmptyStrings = false)]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [DataMember]
        public string ID
        {
            get { return DataSourceID; }
            set { DataSourceID = value; }
        }
        /// <summary>
        /// Writes the value and raises ID's change notice only when IsDifferent reports a change,
        /// so bindings to ID refresh together with DataSourceID.
        /// </summary>
        public override string DataSourceID
        {
            get { return base.DataSourceID; }
            set
            {
                if (base.DataSourceID.IsDifferent(value))
                {
                    base.DataSourceID = value;
                    NotifyPropertyChanged(nameof(ID));
                }
            }
        }

        /// <summary>
        /// Range rejects negative numbers during validation; a null Number passes Range.
        /// </summary>
        [DataMember]
        [Range(0, int.MaxValue)]
        public override int? Number
        {
            get { return base.Number; }
            set { base.Number = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Two models are equal when Name, ID and Number all match, with ordinal string comparison;
        /// null or any other type is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as IxmeriaDataSourceModel);
        }

        private bool Equals(IxmeriaDataSourceModel other)
        {
            if (other is null)
            {
                return false;
            }
            return string.Equals(Name, other.Name) &&
                   string.Equals(ID, other.ID) &&
                   Equals(Number, other.Number);
        }

        /// <summary>
        /// Hashes by ID alone when it has a value, so models that are equal by Equals share a hash;
        /// changing ID after the model is used as a key in a hash set or dictionary changes its
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (!ID.HasValue())
            {
                return base.GetHashCode();
            }

            return ID.GetHashCode();
        }

        /// <summary>
        /// The new model is built from the same raw source, which recopies every field, and then
        /// Name and ID are overwritten from this model; a renamed model therefore clones with its
        /// new name, while its other fields come from the source.
        /// </summary>
        public IxmeriaDataSourceModel Clone()
        {
            var newDataSource = new IxmeriaDataSourceModel(_serDataSource);
            CopyTo(newDataSource);

            return newDataSource;
        }

        /// <summary>
        /// Copies only Name and ID; Number and the other properties on the target stay as they are.
        /// </summary>
        public void CopyTo(IxmeriaDataSourceModel copy)
        {
            copy.Name = Name;
            copy.ID = ID;
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Writes Name and Number back into the raw source; ID is not written.
        /// </summary>
        internal void CopyTo(ISerDataSource copy)
        {
            copy.Name = Name;
            copy.Number = Number;
        }

        /// <summary>
        /// ID 12, Name Lobby and Number 3 give "ID=12; Name=Lobby; Number=3"; a null value prints
        /// as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("ID={0}; Name={1}; Number={2}", ID, Name, Number);
        }
        #endregion
    }
}
