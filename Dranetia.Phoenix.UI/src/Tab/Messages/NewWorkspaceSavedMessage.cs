using GalaSoft.MvvmLight.Messaging;

using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that a new video workspace has been saved this session.
    /// This will be published after the save has been completed.
    /// </summary>
    public class NewWorkspaceSavedMessage : MessageBase
    {
        /// <summary>
        /// Gets the Workspace.
        /// </summary>
        public ISerWorkspace Workspace { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewWorkspaceSavedMessage"/> class.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        public NewWorkspaceSavedMessage(ISerWorkspace workspace)
        {
            Workspace = workspace;
        }
    }

    /// <summary>
    /// Message that a new video workspace is in the process of being saved this session.
    /// This will be published before the save is completed.
    /// </summary>
    public class NewWorkspaceSavingMessage : MessageBase
    {
        /// <summary>
        /// The workspace name, owner, shortcut text and global flag are captured before the save
        /// completes.
        /// </summary>
        public string Name { get; private set; }

        public string Owner { get; private set; }

        public string KeyboardShortcutDisplayString { get; private set; }

        public bool IsGlobal { get; set; }

        public NewWorkspaceSavingMessage(string name,
                                   string owner,
                                   string keyboardShortcutDisplayString,
                                   bool isGlobal)
        {

            Name = name;
            Owner = owner;
            KeyboardShortcutDisplayString = keyboardShortcutDisplayString;
            IsGlobal = isGlobal;
        }
    }
}
