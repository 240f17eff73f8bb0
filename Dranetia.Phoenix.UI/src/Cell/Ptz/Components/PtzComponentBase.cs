/*
 * Gives PTZ components a shared wrapper that runs an asynchronous PTZ action and routes any
 * exception through a list of error conditions. The overloads all funnel into the generic one. The
 * non-generic overloads wrap the action so it yields true, and the overloads without a list use
 * ErrorConditions. A matching condition runs its action and may rethrow; otherwise the exception
 * is swallowed and the caller gets the default Option.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Functional.Option;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public abstract class PtzComponentBase : NotifyPropertyChangedBase
    {
        private readonly Guid _cellId;
        protected readonly IPtzAdapterProvider _ptzAdapterProvider;
        /// <summary>
        /// Starts empty and is exposed as IList, so conditions that callers add apply to every
        /// later call. While it is empty, every exception is swallowed.
        /// </summary>
        private readonly List<PtzErrorCondition> _errorConditions;

        protected PtzComponentBase(IPtzAdapterProvider ptzAdapterProvider, Guid cellId)
        {
            this._cellId = cellId;
            this._ptzAdapterProvider = ptzAdapterProvider;
            _errorConditions = new List<PtzErrorCondition>();
        }
        
        public event EventHandler CommandExecuted { add { } remove { } }

        public virtual IList<PtzErrorCondition> ErrorConditions => _errorConditions;

        protected virtual IPtzAdapterProvider PtzAdapterProvider => _ptzAdapterProvider;

        protected Guid CellId => _cellId;

        protected virtual Task PerformPtzActionAndRespondToException(Func<Task> ptzAction)
        {
            // Reads the virtual ErrorConditions, so a subclass override changes the list used
            // here.
            return PerformPtzActionAndRespondToException(ptzAction, ErrorConditions);
        }

        protected virtual Task PerformPtzActionAndRespondToException(Func<Task> ptzAction, IEnumerable<PtzErrorCondition> errorConditions)
        {
            return PerformPtzActionAndRespondToException<bool>(async () =>
            {
                await ptzAction();
                return true;
            }, errorConditions);
        }

        protected virtual Task<Option<T>> PerformPtzActionAndRespondToException<T>(Func<Task<T>> ptzAction)
        {
            return PerformPtzActionAndRespondToException<T>(ptzAction, ErrorConditions);
        }
        
        /// <summary>
        /// On success the awaited T is converted to an Option&lt;T&gt; holding it. On failure the
        /// conditions are tried in list order, and each match runs its action with false as the
        /// second argument. The first match with Rethrow set rethrows the original exception with
        /// its stack and skips the remaining conditions.
        /// </summary>
        protected virtual async Task<Option<T>> PerformPtzActionAndRespondToException<T>(Func<Task<T>> ptzAction, IEnumerable<PtzErrorCondition> errorConditions)
        {
            try
            {
                return await ptzAction();
            }
            catch(Exception ex)
            {
                foreach(var errorCondition in errorConditions)
                {
                    if(errorCondition.DoesMatch(ex))
                    {
                        errorCondition.ActionToTakeUponMatchingException(ex, false);
                        if(errorCondition.Rethrow)
                        {
                            throw;
                        }
                    }
                }
            }

            return default(Option<T>);
        }
    }
}
