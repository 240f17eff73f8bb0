/*
 * Holds a change-originator string that is stamped with the current time on every assignment, so
 * each collaboration action yields a new value even when the same caller repeats.
 */
using System;
using System.Runtime.CompilerServices;
using Dranetia.Phoenix.Common;

namespace Dranetia.Phoenix.UI.Tab.CollabTab
{
    public class BindingCollaborationWatcher : NotifyPropertyChangedBase
    {
        private string _changeOriginator;

        public BindingCollaborationWatcher()
        {
        }

        public string ChangeOriginator
        {
            get { return _changeOriginator; }
            set
            {
                value = $"{value} - {DateTime.Now}";

                Set(ref _changeOriginator, value);
            }
        }

        /// <summary>
        /// When the argument is omitted, the compiler fills originator with the calling member's
        /// name.
        /// </summary>
        public void OnCollaborationAction([CallerMemberNameAttribute] string originator = "")
        {
            ChangeOriginator = originator;
        }
    }
}
