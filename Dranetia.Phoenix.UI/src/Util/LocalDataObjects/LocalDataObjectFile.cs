/*
 * Stores data objects in one JSON file in the common app data folder and reads them back.
 * GetDataObjects loads the file and wraps each entry as a LocalDataObject, so the local save and
 * delete overrides apply. Save writes a whole container back. AddDataObjectAsync creates an object
 * with a new GUID id, appends it to a fresh load of the file and saves. LocalDataObjects is the
 * container that is written to the file, and its own add method uses the current user's name as
 * owner.
 */
using Dranetia.Phoenix.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Serenity.Resources.Requests;
using Dranetia.Serenity.Resources.Custom;
using Newtonsoft.Json;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Util.LocalDataObjects
{
    /// <summary>
    /// Manages the saving and retrieving of dataobjects locally
    /// </summary>
    public class LocalDataObjectFile
    {
        public const string LOCAL_DATA_FILE = "LocalDataObjects.json";

        public static LocalDataObjects GetDataObjects() {

            LocalDataObjects localDataObjects = null;
            // An empty or unreadable file yields an empty container instead of an error.
            string dataFromFile = DataFileHelper.ReadDataFromFile(CommonDirectories.CommonAppDataFolder.IncludeTrailingBackslash() + LOCAL_DATA_FILE);
            if (!string.IsNullOrEmpty(dataFromFile)) {
                localDataObjects = SerDataObjectHelper.DeserializeSerDataObject<LocalDataObjects>(dataFromFile);

                // Need to convert serDataObjects to LocalDataObjects
                localDataObjects.Items = localDataObjects.Items.Select(item => new LocalDataObject(item)).ToList<SerDataObject>();
            }
            else {
                localDataObjects = new LocalDataObjects();
            }

            return localDataObjects;
        }

        public static LocalDataObjects GetDataObjects(string clientType, bool create, string owner) {

            var result = GetDataObjects();
            
            // Filter out objects, we just want the objects with matching client type        
            result.Items = result.Items.Where(d => d.ClientType.Equals(clientType)).ToList();
            
            if (create && result.Items.Count == 0) {
                // The Guid constructor throws FormatException when clientType is not a GUID
                // string, so create=true requires one.
                SerClientDataObject serClientDataObject = new SerClientDataObject(null, new System.Guid(clientType));  
                string dataObject = JsonConvert.SerializeObject(serClientDataObject);
              
                // Runs synchronously. It reloads and saves the full file, so the object is
                // persisted before it is added to this filtered result, and a failed save adds
                // nothing.
                var newObject = AddDataObjectAsync(new SerNewDataObjectRequest(clientType, dataObject), owner);
                if(newObject != null)
                    result.Items.Add(newObject);
            }

            return result;
        }

        public static bool Save(ISerDataObjects dataObjects) {
            try {
                // Serializes the whole container, so the file is replaced each time. Any write or
                // serialization error is logged and reported as false.
                DataFileHelper.WriteDataToFile(
                   JsonConvert.SerializeObject(dataObjects), CommonDirectories.CommonAppDataFolder.IncludeTrailingBackslash() + LOCAL_DATA_FILE);
            }
            catch (System.Exception ex) {
                Log.DebugException("Failed to save data objects locally.", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the new object only after the file write succeeds, and null otherwise. The Owner
        /// setter strips any domain from the given owner.
        /// </summary>
        public static LocalDataObject AddDataObjectAsync(SerNewDataObjectRequest request, string owner) {
            LocalDataObject dataObject = new LocalDataObject();
            dataObject.Data = request.Data;
            dataObject.ClientType = request.ClientType;
            dataObject.Owner = owner;
            dataObject.Id = System.Guid.NewGuid().ToString();

            LocalDataObjects dataObjects = GetDataObjects();
            dataObjects.Items.Add(dataObject);

            if (Save(dataObjects))
                return dataObject;

            return null;
        }
    }

    /// <summary>
    /// Container class to hold the locally stored data objects
    /// </summary>
    public class LocalDataObjects : SerCollectionBase<SerDataObject>, ISerDataObjects
    {

        /// <summary>
        /// The list is written under the JSON name "data_objects", which is the name the loader
        /// reads back.
        /// </summary>
        [JsonProperty(PropertyName = "data_objects")]
        public override List<SerDataObject> Items { get; set; }
        public bool HasManageViewsPermission => true;

        public LocalDataObjects() {
            Items = new List<SerDataObject>();
        }

        #region ISerDataObjects

        public Task<bool> AddDataObjectAsync(SerNewDataObjectRequest request) {
            // The owner is the current user's name from the security manager, and may be null when
            // no user is set.
            var owner = CommonServiceLocator.ServiceLocator.Current.GetInstance<ISecurityManager>().SerUser?.Name;
            LocalDataObject dataObject = LocalDataObjectFile.AddDataObjectAsync(request, owner);
            if (dataObject != null) {
                // Adds to this in-memory list too, because the file write works on a separate
                // freshly loaded copy.
                Items.Add(dataObject);
                return Task.FromResult(true);
            }

            return Task.FromResult(false);
        }

        #endregion
    }
 
}
