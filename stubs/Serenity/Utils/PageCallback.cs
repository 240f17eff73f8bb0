// Stand-in for the video management server's client SDK (Dranetia.Serenity): called with each page of a paged answer; false stops the paging.
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Serenity.Utils
{
    public delegate bool PageCallback<T>(PageData<T> page);
}
