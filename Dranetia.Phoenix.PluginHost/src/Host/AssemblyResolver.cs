/*
 * Makes requests for this assembly or the host-interfaces assembly resolve to the copies already
 * loaded. Only the simple name is compared, so a request that differs in version, culture or key
 * still matches. Setup must run before such requests arise.
 */
using System;
using System.Reflection;

using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host
{
    internal class AssemblyResolver
    {
        private string _thisAssemblyName;
        private string _interfacesAssemblyName;

        public void Setup()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;

            _thisAssemblyName = GetType().Assembly.GetName().Name;
            _interfacesAssemblyName = typeof(IHost).Assembly.GetName().Name;
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName assemblyName = new AssemblyName(args.Name);
                        
            if (assemblyName.Name == _thisAssemblyName)
            {
                return GetType().Assembly;
            }

            if (assemblyName.Name == _interfacesAssemblyName)
            {
                return typeof(IHost).Assembly;
            }

            // Any other assembly gets null, which leaves resolution to the runtime's normal
            // handling.
            return null;
        }
    }
}
