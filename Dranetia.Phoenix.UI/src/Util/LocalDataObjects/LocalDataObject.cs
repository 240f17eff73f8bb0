/*
 * Represents a data object kept in a local JSON file instead of on a server. SaveAsync and
 * DeleteAsync reload the whole file through LocalDataObjectFile, change its list by Id and write
 * it back. The owner is stored without any domain part, and CanEdit is always true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Constants;
using Newtonsoft.Json;
using Dranetia.Serenity.Resources.Requests;

namespace Dranetia.Phoenix.UI.Util.LocalDataObjects
{
    public class LocalDataObject : SerDataObject
    {
        public LocalDataObject()
            : base()
        {
        }

        /// <summary>
        /// Copies ClientType, Data, Id and Owner from any data object. Because Owner goes through
        /// its setter, the copied owner loses its domain too.
        /// </summary>
        public LocalDataObject(SerDataObject src)
       : this()
        {
           
            ClientType = src.ClientType;
            Data = src.Data;
            Id = src.Id;
            Owner = src.Owner;
        }


        public override string Owner
        {
            get => _owner;
            set => _owner = RemoveDomainFromOwner(value);
        }

        private string RemoveDomainFromOwner(string owner)
        {
            if (string.IsNullOrEmpty(owner))
                return owner;


            // Cuts at the last '@': "user@domain" becomes "user", and "a@b@c" becomes "a@b". Null,
            // empty or '@'-free values are returned unchanged.
            int foundIndex = owner.LastIndexOf('@');

            if (foundIndex != -1)
            {
                return owner.Substring(0, foundIndex);
            }

            return owner;
        }

        public override bool CanEdit => true;

        public override Task<SerenityResponse> SaveAsync()
        {
            LocalDataObjects dataObjects = LocalDataObjectFile.GetDataObjects();
            // An existing entry with the same Id is removed first, so a save replaces rather than
            // duplicates and moves the object to the end of the list.
            var item = dataObjects.Items.FirstOrDefault(d => d.Id == Id);

            if (item != null)
            {
                dataObjects.Items.Remove(item);
            }
            
            dataObjects.Items.Add(this);
            // The response wraps only the bool from writing the file.
            return Task.FromResult(new SerenityResponse(LocalDataObjectFile.Save(dataObjects), null, null));
        }
        

        public override Task<bool> DeleteAsync()
        {
            LocalDataObjects dataObjects = LocalDataObjectFile.GetDataObjects();
            var item = dataObjects.Items.FirstOrDefault(d => d.Id == Id);
            if(item != null)
            {
                dataObjects.Items.Remove(item);
            }
            
            // Reports the result of rewriting the file, so a delete whose Id was not found still
            // returns true when the write works.
            return Task.FromResult(LocalDataObjectFile.Save(dataObjects));
        }
    }
}
