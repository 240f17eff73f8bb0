using System;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Diagnostic text of a tab mode, read from its owner when asked and only while enabled.
    /// </summary>
    public class DiagnosticsViewModel : SeObservableObject
    {
        private readonly Func<string> _getDiagnostics;

        public DiagnosticsViewModel(Func<string> getDiagnostics, bool isEnabled)
        {
            _getDiagnostics = getDiagnostics;
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }

        public string Text => IsEnabled ? _getDiagnostics?.Invoke() : null;
    }
}
