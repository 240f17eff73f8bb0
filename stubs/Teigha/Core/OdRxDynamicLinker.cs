// Stand-in for the Teigha (ODA) SDK: the module loader.
using System;
using System.Collections.Generic;

namespace Teigha.Core
{
    public class OdRxDynamicLinker : OdRxObject
    {
        private readonly Dictionary<string, OdRxModule> _modules = new Dictionary<string, OdRxModule>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A .txv module is a graphics module; a module is loaded once and then handed out again.
        /// </summary>
        public OdRxModule loadModule(string moduleName, bool silent)
        {
            if (!_modules.TryGetValue(moduleName, out var module))
            {
                module = moduleName.EndsWith(".txv", StringComparison.OrdinalIgnoreCase) ? new OdGsModule(moduleName) : new OdRxModule(moduleName);
                _modules[moduleName] = module;
            }

            return module;
        }

        public OdRxModule loadApp(string appName) => loadModule(appName, false);
    }
}
