using System;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// The diagnostics of a tab mode; no view shows them.
    /// </summary>
    public class DiagnosticsViewModel : SeObservableObject
    {
        public DiagnosticsViewModel(Func<string> getDiagnostics, bool isEnabled)
        {
        }
    }
}
