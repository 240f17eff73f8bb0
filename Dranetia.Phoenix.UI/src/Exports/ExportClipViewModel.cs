/*
 * Declares an internal class that has no members.
 */
using System.ComponentModel.DataAnnotations;

namespace Dranetia.Phoenix.UI.Exports
{
    internal class ExportClipViewModel
    {
    }
}
