/*
 * Code-behind for the monitor configuration window. Clicking the decoder button moves focus to the
 * decoder ID box. The MirageDownloadText block is rebuilt from three localized strings, with the
 * middle one as a hyperlink that opens through the shell.
 */
using System;
using System.Diagnostics;
using System.Windows.Documents;
using System.Windows.Navigation;

using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Login
{
/// <summary>
/// Interaction logic for MonitorConfigurationWindow.xaml
/// </summary>
public partial class MonitorConfigurationWindow 
{
    public MonitorConfigurationWindow()
    {
        InitializeComponent();

        decoderButton.Click += (s, e) => { decoderIdTextBox.Focus(); };

        LocalizeMirageDownloadTextBlock();
    }

    private void LocalizeMirageDownloadTextBlock()
    {
        // Clearing first drops any inlines defined in XAML, so only the localized text appears.
        MirageDownloadText.Inlines.Clear();
        
        MirageDownloadText.Inlines.Add(PhoenixStrings.MirageDownloadText1);

        var link = new Hyperlink
        {
            NavigateUri = new Uri("http://www.demoforge.com/dfmirage.htm"),
        };
        link.Inlines.Add(PhoenixStrings.MirageDownloadText2);
        link.RequestNavigate += Hyperlink_RequestNavigate;

        MirageDownloadText.Inlines.Add(link);

        MirageDownloadText.Inlines.Add(PhoenixStrings.MirageDownloadText3);
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // Process.Start on the URI string hands it to the system's default handler.
        Process.Start(e.Uri.ToUncorruptedString());
    }
}
}
