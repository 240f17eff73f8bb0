/*
 * Holds a window's position, size and state together with its view-model context.
 */
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Util
{
	public class WindowContext
	{
		public WindowContext() { }

		public WindowContext(ViewModelContext viewModelContext)
		{
			ViewModelContext = viewModelContext;
		}

		public double Height { get; set; }
		public double Width { get; set; }
		public double Top { get; set; }
		public double Left { get; set; }
		/// <summary>
		/// Window state and style are stored as integer codes, not typed values.
		/// </summary>
		public int WindowState { get; set; }
		public int WindowStyle { get; set; }

		public ViewModelContext ViewModelContext { get; set; }
	}
}
