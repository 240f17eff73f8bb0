using Dranetia.Phoenix.Common.Model;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Checks the certificates of the systems' servers: a trusted certificate is kept; an untrusted one is accepted
    /// only for a system that doesn't warn, or once the user agreed to go on (asked once per login attempt).
    /// </summary>
    public abstract class UserLoginServiceBase
    {
        protected UserLoginServiceBase()
        {
            ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
        }

        /// <summary>
        /// The certificate check of each configured system, by server address.
        /// </summary>
        internal ConcurrentDictionary<string, CertificateCheck> SystemsCertificateCheck { get; } =
            new ConcurrentDictionary<string, CertificateCheck>(StringComparer.OrdinalIgnoreCase);

        public abstract void CacheServerCertificate(X509Certificate certificate);

        protected abstract bool CanProceedInsecureConnection(string serverAddress);

        protected void AddOrUpdateCertificateCheck(SystemModel systemModel, string serverAddress, bool warnOnInsecureCertificate)
        {
            if (string.IsNullOrEmpty(serverAddress))
            {
                return;
            }

            var check = SystemsCertificateCheck.GetOrAdd(serverAddress, _ => new CertificateCheck(warnOnInsecureCertificate));
            check.ShouldWarn = warnOnInsecureCertificate;
            check.SystemModel = systemModel;
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                CacheServerCertificate(certificate);
                return true;
            }

            var host = (sender as HttpWebRequest)?.RequestUri?.Host ?? (sender as string);
            if (host == null || !SystemsCertificateCheck.TryGetValue(host, out var check))
            {
                // Not one of the configured systems.
                return false;
            }

            var proceed = true;
            if (check.ShouldWarn && !check.HasWarned)
            {
                // Asked once per login attempt (the attempt re-arms HasWarned).
                check.HasWarned = true;
                proceed = CanProceedInsecureConnection(host);
            }

            if (proceed)
            {
                CacheServerCertificate(certificate);
            }
            return proceed;
        }
    }
}
