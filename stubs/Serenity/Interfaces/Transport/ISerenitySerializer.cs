// Stand-in for the video management server's client SDK (Dranetia.Serenity): turns the SDK's resources into JSON and back.
namespace Dranetia.Serenity.Interfaces.Transport
{
    public interface ISerenitySerializer
    {
        string Serialize(object value);
        T Deserialize<T>(string json);
    }
}
