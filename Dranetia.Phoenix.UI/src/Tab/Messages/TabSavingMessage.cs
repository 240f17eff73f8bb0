using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that a tab is in the process of being saved.
    /// This will be published before the save is completed.
    /// </summary>
    public class TabSavingMessage : MessageBase
    {
        /// <summary>
        /// Gets the Tab.
        /// </summary>
        public TabViewModel Tab { get; private set; }

        /// <summary>
        /// Gets the name of the tab if it has been changed during the save as process.
        /// </summary>
        public string SaveAsName { get; private set; }

        /// <summary>        
        /// Gets the description of the tab if it has been changed during the save as process.
        /// </summary>
        public string SaveAsDescription { get; private set; }

        /// <summary>
        /// Gets the KeyBoardShortcut of the tab if it has been changed during the save as process.
        /// </summary>
        public string KeyboardShortcutDisplayString { get; private set; }


        /// <summary>
        /// Gets the IsGlobal of the tab if it has been changed during the save as process.
        /// </summary>
        public bool IsGlobal { get; set; }
        /// <summary>
        /// Set only by the longer constructor; the short one leaves it false.
        /// </summary>
        public bool IsCollaborative { get; set; }

        /// <summary>
        /// Saves the tab under its own name, as it was saved before.
        /// </summary>
        public TabSavingMessage(TabViewModel tab)
            : this(tab, null, null)
        {
        }

        /// <summary>
        /// Short form for a save-as that sets only the name and description. The shortcut stays
        /// null and the flags stay false.
        /// </summary>
        public TabSavingMessage(TabViewModel tab, string saveAsName, string saveAsDescription)
        {
            this.Tab = tab;
            this.SaveAsName = saveAsName;
            this.SaveAsDescription = saveAsDescription;
        }

        public TabSavingMessage(TabViewModel tab, string saveAsName, string saveAsDescription, string keyboardShortcut, bool isGlobal, bool isCollaborative)
        {
            this.Tab = tab;
            this.SaveAsName = saveAsName;
            this.SaveAsDescription = saveAsDescription;
            this.KeyboardShortcutDisplayString = keyboardShortcut;
            this.IsGlobal = isGlobal;
            this.IsCollaborative = isCollaborative;
        }
    }
}
