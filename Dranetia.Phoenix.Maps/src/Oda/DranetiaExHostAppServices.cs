/*
 * Replaces the SDK host's file dialog with a standard Windows save dialog using the given caption,
 * extension, file name and filter; the flags argument is ignored.
 */
using Microsoft.Win32;
using Teigha.Core;
using Teigha.TD;

namespace Dranetia.Phoenix.Maps.Oda
{
    public class DranetiaExHostAppServices : ExHostAppServices
    {
        public override string fileDialog(int flags, string dialogCaption, string defExt, string defFilename, string filter)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog {DefaultExt = defExt, Title = dialogCaption, FileName = defFilename, Filter = filter};
            if (saveFileDialog1.ShowDialog().GetValueOrDefault())
                return saveFileDialog1.FileName;
            // A dialog that is cancelled or closed, with a result of false or null, raises
            // OdEdCancel to the calling SDK code.
            throw new OdEdCancel();
        }
    }
}
