/*
 * Extends the shared configuration model with a security ID and serializes it under the data
 * contract name "Configuration".
 */
using System.Runtime.Serialization;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.UI.Login
{
[DataContract(Name = "Configuration")]
public class LoadConfigurationModel : ConfigurationModel
{
    [DataMember]
    public string SecurityID { get; set; }
}
}
