/*
 * Saves passwords by key. Reads return an Option, so callers must handle a key with nothing saved.
 */
using Functional.Option;

namespace Dranetia.Phoenix.PluginHost.Host
{
    public interface IPluginCredentialContainer
    {
        Option<string> GetSavedPassword(string passwordKey);

        void SavePassword(string passwordKey, string credentials);
    }
}
