using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tab.TrafficXpertTab;
using Newtonsoft.Json.Serialization;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// This class assists in the deserialization of the TabMode subclasses (through the <see cref="Newtonsoft.Json"/> serializer)
    /// and assists in handling convering names of classes that have changed namespaces etc, to their new ones.
    /// That is, if we have a class that has previously been saved in a different assembly with the same name,
    /// we can provide a manual link to correctly identify it based on its name.
    /// This requires that we have set yet TypeNameHandling = TypeNameHandling.Objects on the JSON serializer.
    /// </summary>
    public class TabModeDeserializationBinder : ISerializationBinder
    {
        /// <summary>
        /// Tab mode types are matched by full name only, ignoring the stored assembly name, so
        /// saved data still loads if the assembly changes. A new tab mode type belongs here and in
        /// the KnownType list on TabModeModel.
        /// </summary>
        internal static ReadOnlyCollection<Type> TAB_MODE_TYPES
            = new ReadOnlyCollection<Type>(new List<Type>
                {
                    typeof(NormalTabModeModel),
                    typeof(SequenceTabModeModel),
                    typeof(CollabTabModeModel),
                    typeof(InvestigationTabModeModel),
                    typeof(AlarmSequenceTabModeModel),
                    typeof(TrafficXpertTabModeModel)
                });

        /// <summary>
        /// Maps old full type names to current types. These are checked first, so they win over any
        /// type of the same name.
        /// </summary>
        private static readonly Dictionary<string, Type> MANUAL_CONVERSIONS = new Dictionary<string, Type>
        {
            { "Dranetia.Phoenix.UI.Tab.TabMode.SituationModel", typeof(SituationModel) },
            { "Dranetia.Phoenix.UI.Prime.SourceList.DataSourceModel", typeof(IxmeriaDataSourceModel) }
        };

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            // This binder is for reading only. Using it for serializing throws.
            throw new NotSupportedException();
        }

        public Type BindToType(string assemblyName, string typeName)
        {
            if (MANUAL_CONVERSIONS.ContainsKey(typeName))
            {
                return MANUAL_CONVERSIONS[typeName];
            }

            Type foundType = TAB_MODE_TYPES.FirstOrDefault(t => string.Equals(t.FullName, typeName));

            if (foundType != null)
            {
                return foundType;
            }

            // Falls back to an assembly-qualified lookup, then to the bare name. Returns null if
            // neither resolves.
            foundType = Type.GetType(typeName + ", " + assemblyName);
            if (foundType != null)
            {
                return foundType;
            }
            foundType = Type.GetType(typeName);

            return foundType;
        }
    }
}
