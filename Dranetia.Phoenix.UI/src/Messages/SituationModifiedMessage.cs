using System;
using System.Collections.Generic;

using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.Common.Logging;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// A Message for notifying when a "modify" message has been received for a Situation,
    /// specifically an alert or marker, and associated information.
    /// </summary>
    public class SituationModifiedMessage : MessageBase
    {
        /// <summary>
        /// Constructor taking the ISerEvent representing the modification.
        /// </summary>
        /// <param name="serEvent">The ISerEvent associated with modification to a Situation</param>
        public SituationModifiedMessage(ISerEvent serEvent)
        {
            if ( serEvent == null )
            {
                // Rejecting null here keeps every property getter from dereferencing a null event.
                throw new ArgumentNullException();
            }

            _serEvent = serEvent;
            // Tries situation_type first and falls back to type; the casts throw if Properties is
            // not a Dictionary<string, object>.
            if ( !((Dictionary<string, object>)_serEvent.Properties).TryGetValue(_typeKey, out object modifiedSituationType) &&
                 !((Dictionary<string, object>)_serEvent.Properties).TryGetValue( _typeKeyFallback, out modifiedSituationType ) )
            {
                // Only logs; construction continues with ModifiedSituationType null.
                Log.Warn("Unable to determine the type of situation being modified.");
            }

            ((Dictionary<string, object>)_serEvent.Properties).TryGetValue(_sourceDeviceIdKey, out object sourceDeviceId);

            // Missing keys give null rather than an empty string.
            ModifiedSituationType = modifiedSituationType?.ToString();
            SourceDeviceId = sourceDeviceId?.ToString();
        }

        /// <summary>
        /// The situation_type of the Situation being modified
        /// </summary>
        public string ModifiedSituationType { get; }

        /// <summary>
        /// The source_device_id of the Situation being modified
        /// </summary>
        public string SourceDeviceId { get; }

        /// <summary>
        /// Read from the event object itself, separate from ModifiedSituationType taken from the
        /// properties.
        /// </summary>
        public string SituationType => _serEvent.Situation_Type;

        public string SystemId => ((ISerResourceBase)_serEvent).SystemId;

        /// <summary>
        /// Recomputed on every read; not cached.
        /// </summary>
        public Dictionary<string, object> Changes => _serEvent.GetModChangesFromProperties();

        private readonly ISerEvent _serEvent;

        // M5 Situation Alert@3.0.7 will not set this. At least until we put that change in the backend,
        // we need to support updating both situation_type and type.
        private readonly string _typeKeyFallback = "type";

        private readonly string _typeKey = "situation_type";
        private readonly string _sourceDeviceIdKey = "situation_source_device_id";
    }
}
