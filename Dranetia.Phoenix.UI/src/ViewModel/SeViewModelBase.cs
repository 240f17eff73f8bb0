/*
 * Base view model that keeps a ViewModelContext beside the messenger handed to its base class.
 * Constructors given no context build an empty one, and those given no messenger pass null to the
 * base.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.ViewModel
{
    public abstract class SeViewModelBase : CommonViewModelBase
    {
        public ViewModelContext Context { get; private set; }

        protected SeViewModelBase()
            : this(null, new ViewModelContext())
        {
        }

        protected SeViewModelBase(ViewModelContext viewModelContext)
            : this(null, viewModelContext)
        {
        }

        protected SeViewModelBase(IMessenger messenger)
            : this(messenger, new ViewModelContext())
        {
        }

        protected SeViewModelBase(IMessenger messenger, ViewModelContext viewModelContext)
            : base(messenger)
        {
            Context = viewModelContext;
        }

        public override void Cleanup()
        {
            // CursorHelper is handed a null cursor first, and only then does the base class run
            // its own cleanup.
            CursorHelper.OverrideCursor((Cursor)null);

            base.Cleanup();
        }
    }
}
