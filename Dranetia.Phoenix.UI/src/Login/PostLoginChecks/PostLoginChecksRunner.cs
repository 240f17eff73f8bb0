/*
 * Runs every registered post-login check against the logged-in system, and skips them all for the
 * LOCAL_ADMIN and MSA_MODE system ids.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Serenity.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeviceType = Dranetia.Serenity.Interfaces.DeviceType;

namespace Dranetia.Phoenix.UI.Login.PostLoginChecks
{
    public class PostLoginChecksRunner
    {
        private readonly Lazy<IEnumerable<ISystemCheck>> _systemCheckProvider;
        private IList<ISystemCheck> Checks { get; set; }

        public PostLoginChecksRunner(Lazy<IEnumerable<ISystemCheck>> systemCheckProvider)
        {
            _systemCheckProvider = systemCheckProvider;
        }

        public Task Run(ISerSystem serSystem, string systemAddress)
        {
            if (serSystem.ID == "LOCAL_ADMIN" || serSystem.ID == "MSA_MODE")
            {
                // Cannot make a post login creation like this in a LOCAL_ADMIN mode
                // or when using MSA
                return Task.CompletedTask;
            }

            // The lazy provider is resolved on the first Run, and its checks are copied into a new
            // list on each call.
            Checks = _systemCheckProvider.Value.ToList();
            foreach (var check in Checks)
            {
                // Each check is started but not awaited. The returned task is therefore complete
                // while checks may still be running, and their failures do not reach the caller.
                check.Run(serSystem, systemAddress);
            }

            return Task.CompletedTask;
        }
    }
}
