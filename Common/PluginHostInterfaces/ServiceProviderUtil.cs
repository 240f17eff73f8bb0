using System;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// Typed service lookup on a plugin or a host; null when the provider is null or lacks the
    /// service.
    /// </summary>
    public static class ServiceProviderUtil
    {
        public static T GetService<T>(this IServiceProvider provider) where T : class
        {
            return provider?.GetService(typeof(T)) as T;
        }
    }
}
