/*
 * Tracks registered objects through weak references so they can be cleaned up together without
 * being kept alive. Register wraps an object, stores the reference in a set and in a map keyed by
 * a generated string, and returns that key; Unregister removes it from both. CleanupAsync first
 * disposes the Tucson controller factory, then calls Cleanup on each live registered view model
 * and drops entries whose targets were collected.
 */
namespace Dranetia.Phoenix.UI.Util
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;

    using Dranetia.Phoenix.Common.Collections;
    using Dranetia.Phoenix.Common.Extensions;
    using Dranetia.Phoenix.Common.ViewModel;
    using Dranetia.Phoenix.UI.Tab;

    /// <inheritdoc />
    public class IxmeriaMemoryManager : Common.Util.IMemoryManager
    {
        /// <summary>
        /// Lazy, so the environment's services are resolved on first use by CleanupAsync or the
        /// debug statistics, not at construction.
        /// </summary>
        private readonly Lazy<IxmeriaMemoryManagerEnvironment> _environmentProvider;
        /// <summary>
        /// Holds the same WeakReference instances as the map; Register and Unregister add and
        /// remove in pairs so the two stay aligned.
        /// </summary>
        private readonly ConcurrentHashSet<WeakReference> _registedObjects = new ConcurrentHashSet<WeakReference>();
        /// <summary>
        /// Maps each returned key to its reference; keys are not repeated because each embeds a new
        /// GUID.
        /// </summary>
        private readonly ConcurrentDictionary<string, WeakReference> _weakReferenceMap = new ConcurrentDictionary<string, WeakReference>();
        
        private DispatcherTimer _debugTimer;
        private bool _printDebugInfo;

        /// <param name="environmentProvider">
        /// A provider for the environment.
        /// </param>
        public IxmeriaMemoryManager(Lazy<IxmeriaMemoryManagerEnvironment> environmentProvider)
        {
            this._environmentProvider = environmentProvider;
        }

        public IxmeriaMemoryManagerEnvironment Environment => this._environmentProvider.Value;

        /// <summary>
        /// With Conditional("DEBUG"), calls to this method are removed in builds without DEBUG.
        /// Each 10-second tick at ContextIdle priority checks whether Ctrl, Shift and Alt are held
        /// together; if so, it forces a collection and turns statistics on, and the flag is never
        /// cleared.
        /// </summary>
        [Conditional("DEBUG")]
        private void InitializeDebugTimer()
        {
            // Setup a timer to print debug statisitcs every 10 seconds
            this._debugTimer = new DispatcherTimer(DispatcherPriority.ContextIdle)
            {
                Interval = TimeSpan.FromSeconds(10)
            };

            this._debugTimer.Tick += (s, e) =>
            {
                if (KeyExtensions.IsControlKeyDown(null)
                    && KeyExtensions.IsShiftKeyDown(null)
                    && KeyExtensions.IsAltKeyDown(null))
                {
                    GC.Collect();

                    if (!this._printDebugInfo)
                    {
                        this._printDebugInfo = true;
                    }
                }

                if (this._printDebugInfo)
                {
                    this.PrintDebugInfo();
                }
            };

            this._debugTimer.Start();
        }

        public async Task CleanupAsync()
        {
            // 1. Dispose of all object resources.
            //      Example: Connections, timers, threads, etc.
            await this.Environment.TucsonControllerFactory.DisposeAsync();

            // 2. Call Cleanup
            var references = _weakReferenceMap.Keys.ToList();
            // The keys are copied with ToList so that Unregister, which removes map entries, does
            // not alter what is being iterated. Live targets that are not CommonViewModelBase are
            // skipped, and live entries stay registered after Cleanup.
            foreach (var registrationKey in references)
            {
                // TryGetValue covers a key removed by another Unregister after the snapshot was
                // taken.
                if (this._weakReferenceMap.TryGetValue(registrationKey, out WeakReference reference))
                {
                    if (reference.IsAlive)
                    {
                        (reference.Target as CommonViewModelBase)?.Cleanup();
                    }
                    else
                    {
                        this.Unregister(registrationKey);
                    }
                }
            }
        }

        /// <inheritdoc />
        public string Register(object obj)
        {
            // Null yields a null key, the same result as a failed registration.
            if (obj == null)
            {
                return null;
            }

            // For systems that might want store a weak reference
            WeakReference weakRef;
            // A WeakReference argument is stored as is rather than wrapped in a second reference.
            if (obj is WeakReference)
            {
                weakRef = (WeakReference)obj;
            }
            else
            {
                weakRef = new WeakReference(obj);
            }

            // Early check of all registered objects
            // We will not re-register objects
            if (this._registedObjects.TryAdd(weakRef))
            {
                // Generate a unique key based on the Type
                string uniqueKey = this.GenerateUniqueKey(obj);

                // If the key insert fails, the set entry is removed again so no reference stays in
                // the set without a key.
                if (this._weakReferenceMap.TryAdd(uniqueKey, weakRef))
                {
                    return uniqueKey;
                }
                else
                {
                    this._registedObjects.TryRemove(weakRef);
                }
            }

            return null;
        }

        [Conditional("DEBUG")]
        private void VerifyListCountsMatch()
        {
        }

        /// <summary>
        /// Use this to generate a REALLY unique key that doesn't even start with a GUID
        /// </summary>
        private string GenerateUniqueKey(object obj)
        {
            // Type name, underscore, new GUID: for a WeakReference argument the key starts with
            // "System.WeakReference_", not the target's type.
            return $"{obj.GetType().ToString()}_{Guid.NewGuid().ToString()}";
        }

        /// <inheritdoc />
        public bool Unregister(string registrationKey)
        {
            // True only when the key is non-empty and both removals succeed. If the map entry is
            // removed but the set has no matching reference, the result is false even though the
            // key is gone.
            if (registrationKey.HasValue()
                && this._weakReferenceMap.TryRemove(registrationKey, out WeakReference weakRef)
                && this._registedObjects.TryRemove(weakRef))
            {
                return true;
            }

            return false;
        }

        private void PrintDebugInfo()
        {
            var statsStrBuilder = new StringBuilder();

            statsStrBuilder.AppendLine();
            statsStrBuilder.AppendLine("------------------------");
            statsStrBuilder.AppendLine("*** IxmeriaMemoryManager ***");
            statsStrBuilder.AppendLine("------------------------");
            statsStrBuilder.AppendLine($"Total Registered Objects: {this._registedObjects.Count}");

            // Counts live registrations per runtime type of their targets, with collected
            // references filtered out first.
            var statsDictionary = this._registedObjects
                .Where(this.PrintDebugInfo_WherePredicate)
                .GroupBy(this.PrintDebugInfo_GroupByTypePredicate)
                .ToList();

            foreach (var grp in statsDictionary)
            {
                var grpList = grp.ToList();
                statsStrBuilder.AppendLine($"Registered Type ({grp.Key.ToString()}): {grpList.Count}");
            }

            statsStrBuilder.AppendLine($"Opened Windows: { this.Environment.WindowComponent.GetSortedWindows().Count() }");
            statsStrBuilder.AppendLine($"Opened Tab Windows: { this.Environment.WindowComponent.GetOpenedWindows<TabWindow>().Count }");
            statsStrBuilder.AppendLine($"ZIndexComponent Windows: { this.Environment.WindowZIndexComponent.GetWindowCount() }");
            statsStrBuilder.AppendLine($"TabWindowComponent Windows: { this.Environment.TabWindowComponent.GetRegisteredWindowsCount() }");
            statsStrBuilder.AppendLine("------------------------");
            statsStrBuilder.AppendLine();
        }

        /// <summary>
        /// Items that are not WeakReferences pass; WeakReferences pass only while their target is
        /// alive.
        /// </summary>
        private bool PrintDebugInfo_WherePredicate(object x) => !(x is WeakReference weakRefTemp) || weakRefTemp.IsAlive;

        private object PrintDebugInfo_GroupByTypePredicate(object x)
        {
            if (x is WeakReference weakRef)
            {
                if (weakRef.IsAlive)
                {
                    return weakRef.Target.GetType();
                }

                // A target collected between the filter and the grouping is counted under the
                // WeakReference type itself.
                return weakRef.GetType();
            }

            return x.GetType();
        }
    }
}
