/*
 * Opens an export archive, decrypts it with a password-derived AES key when it is encrypted, and
 * extracts it into a new temporary folder. It then parses the folder's single playlist into Clips
 * and checks an optional RSA signature over the playlist and clip files. Load runs the steps in
 * order: detect encryption, decrypt or unzip, LoadClipsAndSignature, then VerifySignature. It sets
 * IsLoadSuccessful in its finally block. A failed attempt deletes its folder at once; a successful
 * one keeps it until Unload or Dispose. Each Load call gets its own randomly named folder, so a
 * retry, for example with another password, starts clean.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser;

namespace Dranetia.Phoenix.ExportPlayer.Models
{
    public class ExportZipFileModel : ExportModel, IDisposable
    {
        #region Constants

        private const string JSON_PLAYLIST_FILE_SEARCH_PATTERN = "*.json";
        private const string M3U_PLAYLIST_FILE_SEARCH_PATTERN = "*.m3u";

        /// <summary>
        /// Compared with the file's first four bytes read as an Int32. Any other value, or a file
        /// shorter than four bytes, marks the file as encrypted.
        /// </summary>
        private const int ZIP_LEAD_BYTES = 67324752;
        private const string SIGNATURE_FILE_SEARCH_PATTERN = "*.signature";
        private const string CERTIFICATE_FILE_SEARCH_PATTERN = "*.certificate";
        private const string HARDCODED_SALT = "8ajasdfniasfjasdfn";
        /// <summary>
        /// Used only on the second decryption attempt. Its UTF-8 form must stay exactly 16 bytes to
        /// match the AES block size, or assigning the IV throws.
        /// </summary>
        private const string HARDCODED_IV = "0#-'[}/.?mnAAA&^";
        /// <summary>
        /// Length in bits: 128 / 8 = 16 key bytes are taken from the 20-byte SHA-1 digest.
        /// </summary>
        private const int KEY_LENGTH = 128;

        /// <summary>
        /// Static, so every instance shares this root. Each Load makes its own random subfolder
        /// beneath it.
        /// </summary>
        private static readonly DirectoryInfo BASE_DIR = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "Dranetia", "ExportPlayer"));

        private const string TEMP_ZIP_FILE_NAME = "tmp.zip";
        #endregion

        #region Fields

        private readonly FileInfo _fileInfo;
        private bool _loadSuccessful;
        private DirectoryInfo _unzipDirectoryInfo;

        private byte[] _signature;
        private byte[] _certificate;
        /// <summary>
        /// Null means not yet checked. Load checks only while this is null, and Unload sets it back
        /// to null.
        /// </summary>
        private bool? _isEncrypted;
        /// <summary>
        /// Null until a load verifies the signature; the IsSignatureValid property maps null to
        /// SignatureMissing.
        /// </summary>
        private TamperValidationResult? _isSignatureValid;

        private readonly IFileParser _fileParser;
        #endregion

        #region Constructors

        /// <summary>
        /// The base model gets the name that NameWithoutExtension produces and no clips. Clips are
        /// filled only by Load.
        /// </summary>
        public ExportZipFileModel(FileInfo fileInfo, IFileParser fileParser)
            : base(fileInfo.NameWithoutExtension(), null)
        {
            _fileInfo = fileInfo;
            _fileParser = fileParser;
        }

        #endregion

        /// <summary>
        /// Disposing is the same as Unload: clips are cleared and the extracted folder is deleted.
        /// </summary>
        public void Dispose()
        {
            Unload();
        }

        #region Public Methods

        public void Load(string password = null)
        {
            var isPlaylistLoaded = false;
            try
            {
                // We need to create a new _unzipDirectoryInfo because this is a new load attempt
                _unzipDirectoryInfo = new DirectoryInfo(Path.Combine(BASE_DIR.FullName, Path.GetRandomFileName()));
                // CreateDirectory also creates the shared base folder if it is missing.
                Directory.CreateDirectory(_unzipDirectoryInfo.FullName);

                // Encryption is detected once and cached, so later password retries reuse the
                // result until Unload resets it.
                if (!_isEncrypted.HasValue) RefreshIsEncrypted();

                if (IsEncrypted)
                {
                    try
                    {
                        // we dont know if it was created with hardcoded iv/salt or not
                        // so we're going to try decrypt it with normal stream
                        // then if we have an error we will try it with the hardcoded iv/salt
                        // this could be costly if we have valid password but wrong iv/salt and the zip file is very large!
                        DecryptAndUnzipFile(password, false);
                    }
                    catch (Exception)
                    {
                        // cleanup dir
                        _unzipDirectoryInfo.Delete(true);

                        // create directory anew
                        Directory.CreateDirectory(_unzipDirectoryInfo.FullName);

                        // The second attempt uses the fixed IV and salt and reads the ciphertext
                        // from byte 0. If it also throws, the exception reaches the outer catch,
                        // is logged, and the load fails. A null password makes both attempts
                        // throw.
                        DecryptAndUnzipFile(password, true);
                    }
                }
                else
                {
                    // ExtractToDirectory throws if a target file already exists; the folder was
                    // just created, so it is empty.
                    UnzipFile();
                }

                // Load Clips and Signature
                if (LoadClipsAndSignature())
                {
                    // A PossiblyTampered or SignatureMissing result still counts as a successful
                    // load. Only an exception during verification turns the load into a failure.
                    _isSignatureValid = VerifySignature();
                    isPlaylistLoaded = true;
                }
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
            finally
            {
                // The finally block runs even after an exception, so IsLoadSuccessful always
                // reflects this attempt, and a failed attempt leaves no extracted files behind.
                IsLoadSuccessful = isPlaylistLoaded;
                if (!isPlaylistLoaded)
                {
                    CleanupUnzipDirectory();
                }
            }
        }

        /// <summary>
        /// Unloads any clip data and deletes any unzipped files
        /// </summary>
        public void Unload()
        {
            _signature = null;
            _certificate = null;
            Clips.Clear();
            // reset encrypted field so any password attempts don't error
            _isEncrypted = null;
            IsLoadSuccessful = false;
            _isSignatureValid = null;
            CleanupUnzipDirectory();
            // _isEncrypted was reset directly, bypassing the setter, so the change notification is
            // raised by hand. IsEncrypted now reads false.
            NotifyPropertyChanged(nameof(IsEncrypted));
        }

        #endregion

        #region Private Methods

        private void CleanupUnzipDirectory()
        {
            if (_unzipDirectoryInfo != null)
            {
                try
                {
                    // DirectoryInfo caches its state, so Refresh is needed before Exists reflects
                    // the disk.
                    _unzipDirectoryInfo.Refresh();
                    if (_unzipDirectoryInfo.Exists) _unzipDirectoryInfo.Delete(true);
                }
                catch (Exception ex)
                {
                    // Errors such as locked files are logged, not thrown, so Unload and Load's
                    // finally block never fail on cleanup.
                    Log.WarnException($"Error deleting temporary directory {_unzipDirectoryInfo.FullName}.", ex);
                }
            }
            // Cleared even when deletion failed, so later cleanups do not retry that folder.
            _unzipDirectoryInfo = null;
        }

        /// <summary>
        /// Deletes the Base Temporary Directory for unzipping all export files.
        /// </summary>
        internal static void DeleteBaseTempDirectory()
        {
            BASE_DIR.Refresh(); // Update the DirectoryInfo in Case a delete or added operation occurred prior to this call.
            if (BASE_DIR.Exists)
            {
                try
                {
                    // Recursive delete of the shared root removes the extracted folders of every
                    // instance, including ones still loaded.
                    BASE_DIR.Delete(true);
                }
                catch (Exception ex)
                {
                    Log.WarnException($"Error deleting temporary directory {BASE_DIR.FullName}.", ex);
                }
            }
        }

        /// <summary>
        /// Load the control metadata, clip metadata, and signature digitally signed
        /// either encrypted or unencrypted.
        /// </summary>   
        private bool LoadClipsAndSignature()
        {
            // ReExports are always Json files, Manual Exports can be either Json or M3u
            var playlistFiles = Directory.GetFiles(_unzipDirectoryInfo.FullName, JSON_PLAYLIST_FILE_SEARCH_PATTERN);
            // A single .json playlist wins. Otherwise exactly one .m3u is required: two .json
            // files plus one .m3u uses the .m3u. Only the top level of the folder is searched.
            if (playlistFiles.Length != 1)
            {
                playlistFiles = Directory.GetFiles(_unzipDirectoryInfo.FullName, M3U_PLAYLIST_FILE_SEARCH_PATTERN);
                if (playlistFiles.Length != 1)
                {
                    Log.WarnFormat("Invalid number of playlist files: {0}", playlistFiles.Length);
                    return false;
                }
            }

            var playlistFileInfo = new FileInfo(playlistFiles[0]);
            // The parse is waited on synchronously; a failure surfaces as an AggregateException
            // caught by Load.
            _fileParser.Open(playlistFileInfo).Wait();

            Clips.Clear();
            // Clips from the parser replace any clips from an earlier load.
            this.AppendClips(_fileParser.Clips);

            if (Clips.Count == 0)
            {
                Log.Warn("No clips found after unzip.");
                return false;
            }

            var signatureFiles = Directory.GetFiles(_unzipDirectoryInfo.FullName, SIGNATURE_FILE_SEARCH_PATTERN);
            // A signature is optional. Without one the load still succeeds and verification
            // reports SignatureMissing, but two or more signature files fail the load.
            if (signatureFiles.Length > 1)
            {
                Log.WarnFormat("Multiple signature files found: {0}", signatureFiles.Length);
                return false;
            }
            else if (signatureFiles.Length == 1)
            {
                var signatureFileName = signatureFiles[0];
                // GetFiles already returns full paths, and Path.Combine returns a rooted second
                // argument unchanged, so this is the same path.
                var signatureFilePath = Path.Combine(_unzipDirectoryInfo.FullName, signatureFileName);
                _signature = File.ReadAllBytes(signatureFilePath);

                var certificateFiles = Directory.GetFiles(_unzipDirectoryInfo.FullName, CERTIFICATE_FILE_SEARCH_PATTERN);
                // A signature needs exactly one certificate to verify against; zero or several
                // fail the load.
                if (certificateFiles.Length != 1)
                {
                    Log.WarnFormat("Invalid number of certificate files: {0}", certificateFiles.Length);
                    return false;
                }
                var certificateFileName = certificateFiles[0];
                var certificateFilePath = Path.Combine(_unzipDirectoryInfo.FullName, certificateFileName);
                _certificate = File.ReadAllBytes(certificateFilePath);

            }
            else
            {
                _signature = null;
            }

            return true;
        }

        /// <summary>
        /// Reads the FileInfo to determine if the file is encrypted or not.
        /// </summary>
        /// <returns></returns>
        public bool RefreshIsEncrypted()
        {
            // Reads the original archive, not the extracted files, so it works before any
            // extraction. A missing file throws, which Load catches.
            using (var fs = new FileStream(_fileInfo.FullName, FileMode.Open, FileAccess.Read))
            {
                var headerBytes = new byte[4];
                if (fs.Read(headerBytes, 0, 4) != 4){
                    IsEncrypted = true;
                }
                else{
                    // BitConverter uses the machine's byte order when turning the four bytes into
                    // an Int32.
                    IsEncrypted = BitConverter.ToInt32(headerBytes, 0) != ZIP_LEAD_BYTES;
                }
                return IsEncrypted;
            }
        }

        /// <summary>
        /// Verify the signature is valid.
        /// </summary>
        private TamperValidationResult VerifySignature()
        {
            // if the signature file didn't exist then the file was not tamper free
            if (_signature == null)
            {
                return TamperValidationResult.SignatureMissing;
            }

            // Create stream for certificate bytes
            var x509Certificate = new X509Certificate2(_certificate);

            // The certificate's public key is cast to RSACryptoServiceProvider; a key of another
            // kind makes the cast throw.
            var rsa = (RSACryptoServiceProvider)x509Certificate.PublicKey.Key;

            using (var exportFileStream = GetCombinedExportStream())
            {
                using (var sha1Hash = new SHA1CryptoServiceProvider())
                {
                    // Despite its name, signatureBytes holds the SHA-1 digest of all files
                    // concatenated in the order GetCombinedExportStream builds. Any change to a
                    // file or to that order changes the digest, and then _signature no longer
                    // verifies against it.
                    var signatureBytes = sha1Hash.ComputeHash(exportFileStream);
                    var passed = rsa.VerifyHash(signatureBytes, CryptoConfig.MapNameToOID("SHA1"), _signature);
                    exportFileStream.Close();

                    return passed ? TamperValidationResult.TamperFree : TamperValidationResult.PossiblyTampered;
                }
            }
        }

        private Stream GetCombinedExportStream()
        {
            // With a JSON playlist, the stream order is the .m3u (if present), then the .json,
            // then each clip file in playlist order. For clips A and B that gives m3u, json, A, B.
            var playlistFiles = Directory.GetFiles(_unzipDirectoryInfo.FullName, JSON_PLAYLIST_FILE_SEARCH_PATTERN);

            // Parse JSON is Exists
            if (playlistFiles.Length != 0)
            {
                var playlistJsonFiles = Directory.GetFiles(_unzipDirectoryInfo.FullName, JSON_PLAYLIST_FILE_SEARCH_PATTERN);
                var orderedStreams = new System.Collections.Generic.List<Stream>();

                ExportClipModel item = GetFirstClip();

                string jsonFileName = playlistJsonFiles[0];
                // Walks from GetFirstClip through GetNextClip(item, 1) until it returns null,
                // opening each clip file by its bare name in the root of the extracted folder.
                while (item != null)
                {
                    string clipName = item.Metadata.FileInfo.Name;
                    orderedStreams.Add(new FileStream(Path.Combine(_unzipDirectoryInfo.FullName, clipName), FileMode.Open));
                    item = GetNextClip(item, 1);
                }

                // Insert the json control stream at the beginning of the stream
                orderedStreams.Insert(0, new FileStream(Path.Combine(_unzipDirectoryInfo.FullName, jsonFileName), FileMode.Open));

                var playlistFiles2 = Directory.GetFiles(_unzipDirectoryInfo.FullName, M3U_PLAYLIST_FILE_SEARCH_PATTERN);
                // Inserted at index 0 after the JSON file, so the .m3u ends up first.
                if (playlistFiles2.Length != 0)
                {
                    // Insert the M3u playlist at the beginning of the stream.
                    orderedStreams.Insert(0, new FileStream(Path.Combine(_unzipDirectoryInfo.FullName, playlistFiles2[0]), FileMode.Open));
                }

                return new CombinationStream(orderedStreams);
            }
            else
            {
                // Get m3u playlist file.
                playlistFiles = Directory.GetFiles(_unzipDirectoryInfo.FullName, M3U_PLAYLIST_FILE_SEARCH_PATTERN);
                if (playlistFiles.Length == 0)
                {
                    throw new System.IO.FileNotFoundException("Playlist file could not be found.");
                }

                var playlistM3uFile = playlistFiles[0];
                System.Collections.Generic.List<System.IO.Stream> streams = new System.Collections.Generic.List<System.IO.Stream>();

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Path.Combine(_unzipDirectoryInfo.FullName, playlistM3uFile)))
                {
                    string fileName;
                    // Every line is used as a file name with no filtering. A blank line resolves
                    // to the folder itself and fails the prefix check in GetUnzippedFilePath.
                    while ((fileName = sr.ReadLine()) != null)
                    {
                        streams.Add(new FileStream(GetUnzippedFilePath(fileName), FileMode.Open));
                    }
                    sr.Close();

                    // The playlist itself goes first, ahead of the files it lists, in line order.
                    streams.Insert(0, new FileStream(Path.Combine(_unzipDirectoryInfo.FullName, playlistM3uFile), FileMode.Open));

                    return new CombinationStream(streams);
                }
            }
        }

        /// <summary>
        /// Rejects playlist entries that resolve outside the extracted folder. "sub\a.mp4" is
        /// allowed, while "..\a.mp4" throws InvalidDataException.
        /// </summary>
        private string GetUnzippedFilePath(string fileName)
        {
            var basePath = Path.GetFullPath(_unzipDirectoryInfo.FullName);
            // The trailing separator stops a sibling folder whose name merely starts with the same
            // text from passing the check. The comparison ignores case.
            var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Playlist entry is outside the export folder.");
            }
            return fullPath;
        }

        /// <summary>
        /// Unzip the compressed file with the built in UnZip method.
        /// </summary>
        private void UnzipFile()
        {
            ZipFile.ExtractToDirectory(_fileInfo.FullName, _unzipDirectoryInfo.FullName);
        }

        /// <summary>
        /// Decrypt and Uncompress the compressed file.
        /// </summary>
        private void DecryptAndUnzipFile(string password, bool useHardcodedIvSalt)
        {
            using (var fs = new FileStream(_fileInfo.FullName, FileMode.Open, FileAccess.Read))
            {
                byte[] iv;
                byte[] salt;

                // With the fixed values the whole file is ciphertext. Otherwise the first 16 bytes
                // are the IV, there is no salt, and decryption starts at byte 16.
                if (useHardcodedIvSalt)
                {
                    iv = Encoding.UTF8.GetBytes(HARDCODED_IV);
                    salt = Encoding.UTF8.GetBytes(HARDCODED_SALT);
                }
                else
                {
                    iv = new byte[16];
                    salt = null;
                    fs.Read(iv, 0, 16);
                }

                // Get Key from Password and Salt
                var key = GetKeyForPassword(password, salt);

                using (var cryptoProvider = new AesCryptoServiceProvider())
                {
                    cryptoProvider.Key = key;
                    // With CBC and PKCS7, a wrong key usually throws a padding error at the end of
                    // the stream, or else yields bytes that fail to extract. Either failure
                    // triggers Load's retry.
                    cryptoProvider.Mode = CipherMode.CBC;
                    cryptoProvider.Padding = PaddingMode.PKCS7;
                    cryptoProvider.IV = iv;

                    // Create decryptor
                    using (var decryptor = cryptoProvider.CreateDecryptor(cryptoProvider.Key, cryptoProvider.IV))
                    {
                        // Create crypto stream set to read and do a AES decryption transform on incoming bytes.
                        using (var cryptoStream = new CryptoStream(fs, decryptor, CryptoStreamMode.Read))
                        {
                            // Decrypted bytes are staged as tmp.zip inside the extraction folder.
                            // An archive with a root entry of the same name would collide with it
                            // during extraction.
                            var tempDecryptedFilePath = Path.Combine(_unzipDirectoryInfo.FullName, TEMP_ZIP_FILE_NAME);
                            try
                            {
                                // write temp decrypted file
                                using (var decryptedFileStream = new FileStream(tempDecryptedFilePath, FileMode.Create, FileAccess.Write))
                                {
                                    cryptoStream.CopyTo(decryptedFileStream);
                                }

                                // Uncompress file
                                ZipFile.ExtractToDirectory(tempDecryptedFilePath, _unzipDirectoryInfo.FullName);

                            }
                            finally
                            {
                                // Runs whether or not extraction succeeded, so the staged file
                                // never remains among the extracted files.
                                File.Delete(tempDecryptedFilePath);
                            }
                        }
                    }
                }
            }
        }

        private byte[] GetKeyForPassword(string password, byte[] salt)
        {
            // A null password throws ArgumentNullException here.
            var passwordBytes = Encoding.UTF8.GetBytes(password);
            byte[] saltPlusPasswordBytes;

            // Without a salt, only the password is hashed. With a salt, the salt bytes come first,
            // followed by the password bytes.
            if (salt == null)
            {
                saltPlusPasswordBytes = passwordBytes;
            }
            else
            {
                saltPlusPasswordBytes = new byte[salt.Length + passwordBytes.Length];
                Buffer.BlockCopy(salt, 0, saltPlusPasswordBytes, 0, salt.Length);
                Buffer.BlockCopy(passwordBytes, 0, saltPlusPasswordBytes, salt.Length, passwordBytes.Length);
            }

            // Shorten key to 128 bits
            var shaHash = new SHA1CryptoServiceProvider().ComputeHash(saltPlusPasswordBytes);
            var key = new byte[KEY_LENGTH / 8];
            Array.Copy(shaHash, 0, key, 0, KEY_LENGTH / 8);

            return key;
        }

        #endregion

        #region Properties

        public bool IsLoadSuccessful
        {
            get => _loadSuccessful;
            private set
            {
                Set(ref _loadSuccessful, value);
            }
        }

        public bool IsEncrypted
        {
            // An unchecked state reads as false.
            get => _isEncrypted ?? false;
            protected set
            {
                // Notifies on the first assignment even when the value is false, and afterwards
                // only on a real change.
                if (!_isEncrypted.HasValue || _isEncrypted.Value != value)
                {
                    _isEncrypted = value;
                    NotifyPropertyChanged(nameof(IsEncrypted));
                }
            }
        }

        /// <summary>
        /// Before any load, or after Unload, this reports SignatureMissing.
        /// </summary>
        public TamperValidationResult IsSignatureValid => _isSignatureValid ?? TamperValidationResult.SignatureMissing;

        /// <summary>
        /// Settable only within the assembly; this class never reads it.
        /// </summary>
        public bool IsLoadCancelled { get; internal set; }

        public enum TamperValidationResult
        {
            /// <summary>
            /// The signature verified against the digest of the combined files.
            /// </summary>
            TamperFree,
            /// <summary>
            /// A signature was present but did not verify.
            /// </summary>
            PossiblyTampered,
            /// <summary>
            /// No signature file was found, or no verification has happened yet.
            /// </summary>
            SignatureMissing
        }
        #endregion
    }
}
