// Stand-in for the video management server's client SDK (Dranetia.Serenity): reads the client's stored models from the JSON of a data object.
using System;
using System.Collections.Generic;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public static class SerDataObjectHelper
    {
        private static readonly Dictionary<Type, Type> CONCRETE_TYPES = new Dictionary<Type, Type>
        {
            { typeof(ISerWorkspace), typeof(SerWorkspace) },
            { typeof(ISerWindow), typeof(SerWindow) },
            { typeof(ISerTab), typeof(SerTab) },
            { typeof(ISerCell), typeof(SerCell) },
            { typeof(ISerPlaybackState), typeof(SerPlaybackState) },
            { typeof(ISerClientDataObject), typeof(SerClientDataObject) }
        };

        /// <summary>
        /// The model in the JSON; an interface is read as the class that implements it.
        /// </summary>
        public static T DeserializeSerDataObject<T>(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return default;
            }
            var type = CONCRETE_TYPES.TryGetValue(typeof(T), out var concrete) ? concrete : typeof(T);
            return (T)JsonConvert.DeserializeObject(data, type);
        }
    }
}
