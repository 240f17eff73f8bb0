using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Windows;

namespace Dranetia.Phoenix.UI.Login
{
    public static class SharedSystemsConfigurationHelper
    {
        /// <summary>
        /// The cache folder is a fixed SharedConfig folder under the common app-data directory. It
        /// is shared by single-file and folder modes.
        /// </summary>
        private static readonly string _systemFilesCacheDirectory = $"{Common.Constants.CommonDirectories.CommonAppDataFolder.IncludeTrailingBackslash()}{CACHE_DIRECTORY_NAME}";
        private static readonly FileIO _fileIO = new FileIO();
        private const string SHARED_CONFIG_FILES_SEARCH_PATTERN = "*.xml";
        private const string ALL_FILES_SEARCH_PATTERN = "*.*";
        private const string CACHE_DIRECTORY_NAME = "SharedConfig";
        private const string BACKUP_EXT = ".bak";

        /// <summary>
        /// The network connection is made first. If it fails, an empty result carrying that failure
        /// code is returned without touching the disk.
        /// </summary>
        public static async Task<LoadSharedConfigResult> LoadSharedSystemsListAsync(string path, string username, string password, bool useSingleFile)
        {
            GET_FILES_RESULT result = await SetupNetworkConnectionAsync(path, username, password);
            if (result == GET_FILES_RESULT.SUCCESS)
            {
                // Files are copied to the local cache only when loaded from the shared location,
                // never when loading the cache itself.
                return await LoadSystemsListAsync(path, useSingleFile, true);
            }

            return new LoadSharedConfigResult(result, new List<SystemConfigurationModel>(), new List<string>() );
        }

        public static async Task<LoadSharedConfigResult> LoadCachedSystemsListAsync(string sharedPath, bool useSingleFile)
        {
            // In single-file mode the cache holds one file named like the shared file. In folder
            // mode the whole cache folder is scanned.
            string path = useSingleFile
                ? GetCacheFileName(sharedPath)
                : _systemFilesCacheDirectory;

            return await LoadSystemsListAsync(path, useSingleFile, false);
        }

        private static async Task<LoadSharedConfigResult> LoadSystemsListAsync(string path, bool useSingleFile, bool shouldFilesBeCached)
        {
            List <string> foundFiles = await GetNamesOfSystemsFilesAsync(path, useSingleFile, SHARED_CONFIG_FILES_SEARCH_PATTERN);

            // An empty file list, including a folder listing that threw and got logged, is
            // reported as FILE_NOT_FOUND.
            if (foundFiles.Count == 0)
            {
                return new LoadSharedConfigResult(GET_FILES_RESULT.FILE_NOT_FOUND, new List<SystemConfigurationModel>(), new List<string>());
            }

            return await GetSitesAsync(foundFiles, shouldFilesBeCached);
        }

        public static string GetCacheFileName(string sharedFileName)
        {
            // Any directory in the shared path is dropped, so two shared files with the same name
            // in different folders share one cache file.
            return Path.Combine(_systemFilesCacheDirectory, Path.GetFileName(sharedFileName));
        }

        /// <summary>
        /// Outcomes are ORed together, so one corrupt file plus a later I/O error gives a combined
        /// result. Sites parsed before any failure are kept.
        /// </summary>
        private static async Task<LoadSharedConfigResult> GetSitesAsync(IList<string> fileNames, bool shouldFilesBeCached = false)
        {
            GET_FILES_RESULT getResult = GET_FILES_RESULT.SUCCESS;
            var sites = new List<SystemConfigurationModel>();
            var filesThatFailedToLoad = new List<string>();
            return await Task.Run(() =>
            {
                try
                {
                    foreach (string fileName in fileNames)
                    {
                        try
                        {
                            var loadedSites = ConfigurationFileHelper.LoadSystemsList(fileName);
                            // Each file's sites are merged into the accumulated list. Merging in
                            // file order means later files meet earlier entries.
                            ConfigurationFileHelper.MergeSystemsList(loadedSites, sites, true);
                            if (shouldFilesBeCached)
                            {
                                string cacheFileName = GetCacheFileName(fileName);
                                // The cached copy may be read-only. Clearing that attribute lets
                                // the overwrite below succeed.
                                ClearReadOnlyIfNeeded(cacheFileName);
                                _fileIO.Copy(fileName, cacheFileName, true);
                            }
                        }
                        catch (InvalidOperationException ex)
                        {                            
                            getResult |= GET_FILES_RESULT.DESERIALIZE_ERROR;
                            Log.InfoException(ex);
                            filesThatFailedToLoad.Add(Path.GetFileName(fileName));

                        }
                    }
                }
                catch (FileNotFoundException ex)
                {
                    Log.WarnException(ex);
                    getResult |= GET_FILES_RESULT.FILE_NOT_FOUND;
                }
                catch (IOException ex)
                {
                    // unknown whether it is a network or regular file
                    Log.WarnException(ex);
                    getResult |= GET_FILES_RESULT.FILE_NOT_FOUND;
                }
                catch (UnauthorizedAccessException ex)
                {
                    Log.WarnException(ex);
                    getResult |= GET_FILES_RESULT.AUTHENTICATION_ERROR;
                }

                return new LoadSharedConfigResult(getResult, sites, filesThatFailedToLoad);
            });
        }

        /// <summary>
        /// As a side effect, this creates the cache folder when it is missing. It then reports
        /// false because nothing can be cached yet.
        /// </summary>
        public static bool HaveCachedSystemFiles(string sharedConfigurationPath, bool useSingleFile)
        {
            if (!Directory.Exists(_systemFilesCacheDirectory))
            {
                Directory.CreateDirectory(_systemFilesCacheDirectory);
                return false;
            }

            if (useSingleFile)
            {
                return File.Exists(GetCacheFileName(sharedConfigurationPath));
            }
 
            return Directory.GetFiles(_systemFilesCacheDirectory, SHARED_CONFIG_FILES_SEARCH_PATTERN).Count() > 0;
        }

        /// <summary>
        /// Every exception is swallowed and logged, so false covers any failure to serialize or
        /// write.
        /// </summary>
        public static async Task<bool> SavedSharedSystemsList(List<SystemConfigurationModel> siteModelList, string filePath)
        {
            bool successful = false;

            try
            {

                successful = await Task.Run(() =>
                {
                    SerializationUtils.SerializeToFile(filePath, siteModelList, true);
                    return true;
                });
            }
            catch (Exception exception)
            {
                Log.DebugException(exception);
            }

            return successful;
        }

        /// <summary>
        /// An unwritable target is skipped silently. The save result itself is not returned.
        /// </summary>
        public static async Task TrySavingAliasChanges(List<SystemConfigurationModel> siteModelList, string filePath)
        {
            var isWritable = _fileIO.IsFileWriteable(filePath);

            if (!isWritable)
            {
                return;
            }

            await SavedSharedSystemsList(siteModelList, filePath);
        }

        /// <summary>
        /// Returns all the file names from the provided path. Returns only the given path if a single file is used.
        /// Returns a list of file names found under the given path if a directory is used.
        /// This endpoint will assume that the current user has the correct permissions to access the shared directory.
        /// </summary>
        /// <param name="path">Either a path to a single file or a path to a directory of files to search.</param>
        /// <param name="usingSingleFile">If true, path is assumed to be a single file. If false, path is assumed to be a directory.</param>
        /// <param name="pattern">The search pattern when multiple files are used.</param>
        /// <returns>Names of all the files that were found.</returns>
        private static async Task<List<string>> GetNamesOfSystemsFilesAsync(string path, bool usingSingleFile, string pattern = ALL_FILES_SEARCH_PATTERN)
        {
            // Single-file mode does not check existence. A missing file surfaces later as a load
            // exception.
            var files = new List<string>();
            if (usingSingleFile)
            {
                files.Add(path);
            }
            else
            {
                try
                {
                    files = await Task.Run(() =>
                    {
                        return (Directory.GetFiles(path, pattern)).ToList();
                    });
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }
            }

            return files;
        }

        /// <summary>
        /// Uses the 'AddNetworkConnection' endpoint to create a network connection for the path provided.
        /// </summary>
        /// <param name="path">Path to a local file or a shared system file.</param>
        /// <param name="userName">Mapping a shared networks needs the permissions of the 'Owner'. 
        /// In order to do this a username needs to be provided. If a UserName is set the a password is also 
        /// needed.</param>
        /// <param name="password">Password of the Owner or mapping the network. Mapping a shared networks 
        /// needs the permissions of the 'Owner'. In order to do this a username and password needs to be  
        /// provided. If a UserName is set the a password is also needed.</param>
        private static async Task<GET_FILES_RESULT> SetupNetworkConnectionAsync(string path, string userName, string password)
        {
            GET_FILES_RESULT result = GET_FILES_RESULT.SUCCESS;

            // Support for local and shared system files.  Only need to call 'AddNetworkConnection' for a shared File.
            try
            {
                var uri = new Uri(path);
                // Credentials are only applied for UNC paths given with a user name. Local and
                // drive paths skip the connection step.
                if (uri.IsUnc && !string.IsNullOrEmpty(userName))
                {
                    HRESULT error = await Task.Run(() =>
                    {
                        return Dranetia.Phoenix.Common.Windows.Win32.AddNetworkConnection(path, userName, password);
                    });

                    if (error.Failed)
                    {
                        result = ConvertToGetFilesResult(error);
                    }
                }
            }
            catch (UriFormatException ex)
            {
                // if there was an error trying to create a Uri then the path must be to a local file and does not need to use the network
                Log.WarnException(ex);
                result = GET_FILES_RESULT.FILE_NOT_FOUND;
            }

            return result;
        }

        /// <summary>
        /// Converts a HRESULT obj from a failed GET_FILES_RESULT to an appropriate GET_FILES_RESULT obj
        /// </summary>
        /// <param name="error">Failed GET_FILES_RESULT HRESULT</param>
        /// <returns>GET_FILES_RESULT error signifying failure reason</returns>
        private static GET_FILES_RESULT ConvertToGetFilesResult(HRESULT error)
        {
            // Unlisted codes are treated as connection errors.
            switch (error.Code)
            {
                // ERROR_ACCESS_DENIED, ERROR_INVALID_PASSWORD, ERROR_SESSION_CREDENTIAL_CONFLICT
                case 5:
                case 86:
                case 1219:
                    return GET_FILES_RESULT.AUTHENTICATION_ERROR;
                // ERROR_BAD_NETPATH
                case 55:
                    return GET_FILES_RESULT.FILE_NOT_FOUND;
                // ERROR_BAD_DEVICE, ERROR_BAD_PROVIDER, ERROR_CANCELLED, ERROR_NO_NET_OR_BAD_PATH
                case 53:
                case 67:
                case 1203:
                case 1222:
                default:
                    return GET_FILES_RESULT.CONNECTION_ERROR;
            }
        }

        /// <summary>
        /// Only the ReadOnly bit is cleared, and the other attributes are kept as they were.
        /// </summary>
        private static void ClearReadOnlyIfNeeded(string path)
        {
            if (!_fileIO.Exists(path))
            {
                return;
            }

            // If the file is read-only remove that attribute so file can be overwritten
            FileAttributes attributes = _fileIO.GetAttributes(path);
            if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                attributes &= ~FileAttributes.ReadOnly;
                _fileIO.SetAttributes(path, attributes);
            }
        }
    }
}
