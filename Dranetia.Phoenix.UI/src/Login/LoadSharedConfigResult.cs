using System.Collections.Generic;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Login
{
    public class LoadSharedConfigResult
    { 
        /// <summary>
        /// Result can be a combination of flags, because GetSitesAsync ORs several outcomes
        /// together. A switch on it only matches a single exact value.
        /// </summary>
        public GET_FILES_RESULT Result { get; private set; }
        /// <summary>
        /// This holds bare file names without directories. In single-file mode the warnings view
        /// model reads element 0 as the corrupt shared file.
        /// </summary>
        public IList<string> CorruptFiles { get; private set; }
        public IList<SystemConfigurationModel> Sites { get; private set; }

        /// <summary>
        /// Contains the result of a shared config operation. Any corrupt file names are included in the corrupt files list
        /// </summary>
        public LoadSharedConfigResult(GET_FILES_RESULT result, List<SystemConfigurationModel> sites, List<string> corruptFiles)
        {
            Result = result;
            Sites = sites;
            CorruptFiles = corruptFiles;
        }
    }
}
