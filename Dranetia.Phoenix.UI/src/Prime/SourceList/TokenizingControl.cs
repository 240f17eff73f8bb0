/*
 * A RichTextBox that turns typed text into tag tokens, each an InlineUIContainer whose
 * ContentPresenter shows the tag name through TokenTemplate. As the user types, the text before
 * the caret filters the names in Tags into FilteredTags, which a popup list box under the caret
 * shows. Picking an entry replaces the typed fragment with a token, adds the name to SelectedTags
 * and broadcasts a TagTokenMessage through the MvvmLight Messenger. Deleting tokens rebuilds
 * SelectedTags from the tokens that remain. A TagTokenMessage whose FilterList is false rebuilds
 * every token from SelectedTags. The host must bind FilteredTags and SelectedTags, and the control
 * must sit directly in a Grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Paging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Serenity.Interfaces;


namespace Dranetia.Phoenix.UI.Prime.SourceList {
    public class TokenizingControl : RichTextBox {
        #region Dependency properties

        public DataTemplate TokenTemplate {
            get {
                return (DataTemplate) GetValue(TokenTemplateProperty);
            }
            set {
                SetValue(TokenTemplateProperty, value);
            }
        }

        public IAsyncCollection<ISerTag> Tags {
            get {
                return (IAsyncCollection<ISerTag>) GetValue(TagListProperty);
            }
            set {
                SetValue(TagListProperty, value);
            }
        }

        public IAsyncCollection<string> FilteredTags {
            get {
                return (IAsyncCollection<string>) GetValue(FilteredTagListProperty);
            }
            set {
                SetValue(FilteredTagListProperty, value);
            }
        }

        public ObservableCollection<string> SelectedTags {
            get {
                return (ObservableCollection<string>) GetValue(SelectedTagListProperty);
            }
            set {
                SetValue(SelectedTagListProperty, value);
            }
        }

        #endregion

        #region Field variables

        /// <summary>
        /// Created once per control and kept across reloads; the popup is added to the parent Grid
        /// on the first Loaded only.
        /// </summary>
        private readonly Popup _tagPopup = new Popup();
        private readonly ListBox _tagListBox = new ListBox();
        #endregion

        #region Constructors

        /// <summary>
        /// FindResource throws if the application has no AutoCompleteTagListBoxStyle resource, so
        /// building this control needs that resource.
        /// </summary>
        public TokenizingControl() {
            RemoveTagCommand = new RelayCommand<object>(ExecuteRemoveTagCommandCommand);

            Loaded += TextBox_Loaded;
            Unloaded += TextBox_Unloaded;
            TextChanged += OnTextChanged;

            Style style = Application.Current.FindResource("AutoCompleteTagListBoxStyle") as Style;
            _tagListBox.Style = style;
            _tagListBox.LostFocus += OnLostFocus;

            _tagPopup.Child = _tagListBox;
            _tagPopup.IsOpen = false;

            // The registration stays in place until the dispatcher shuts down; Unloaded does not
            // remove it.
            Messenger.Default.Register<TagTokenMessage>(this, TagTokenMessageReceived);

            Application.Current.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        }

        #endregion

        #region Public properties

        public RelayCommand<object> RemoveTagCommand { get; private set; }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Detaches handlers and the messenger registration at shutdown; Unloaded only detaches this
        /// shutdown handler, and Loaded attaches it again.
        /// </summary>
        private void Dispatcher_ShutdownStarted(object sender, EventArgs e) {
            TextChanged -= OnTextChanged;
            _tagListBox.LostFocus -= OnLostFocus;
            _tagListBox.PreviewKeyDown -= TagListBox_PreviewKeyDown;
            _tagListBox.MouseDoubleClick -= TagListBox_MouseDoubleClick;
            Messenger.Default.Unregister(this);
        }
        /// <summary>
        /// The popup closes only when focus has moved to something other than a list item, so
        /// moving between entries keeps it open, and a null focused element leaves it as it is.
        /// </summary>
        private void OnLostFocus(object sender, RoutedEventArgs e) {
            IInputElement focusedElement = Keyboard.FocusedElement;
            if (focusedElement != null && !(focusedElement is ListBoxItem)) {
                _tagPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Removing before adding keeps exactly one shutdown subscription, however often the
        /// control is loaded.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e) {
            Application.Current.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
            Application.Current.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
            // MaxHeight is 100 only after the setup below has run once, so it marks a control that
            // is already set up; a second Add of the same popup to the grid would fail.
            if (_tagListBox.MaxHeight == 100) {
                return;
            }
            if (!(Parent is Grid grid)) {
                throw new Exception("this control must be put in Grid control");
            }
            grid.Children.Add(_tagPopup);
            _tagListBox.MaxHeight = 100;
            _tagListBox.MinWidth = 100;

            _tagListBox.HorizontalAlignment = HorizontalAlignment.Left;
            _tagListBox.VerticalAlignment = VerticalAlignment.Top;
            _tagListBox.Visibility = Visibility.Visible;
            _tagListBox.PreviewKeyDown += TagListBox_PreviewKeyDown;
            _tagListBox.MouseDoubleClick += TagListBox_MouseDoubleClick;
        }

        private void TextBox_Unloaded(object sender, RoutedEventArgs e) {
            Application.Current.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
        }


        /// <summary>
        /// Only the paragraph at the caret is searched; the token whose template part named
        /// TagButton is the command parameter is taken out. SelectedTags is not edited here; it is
        /// rebuilt when the removal reaches OnTextChanged as removed content.
        /// </summary>
        private void ExecuteRemoveTagCommandCommand(object button) {
            Paragraph paragraph = CaretPosition.Paragraph;

            if (paragraph != null) {
                foreach (Inline inline in paragraph.Inlines) {
                    // Find out the token which the button is clicked
                    // https://msdn.microsoft.com/en-us/library/system.windows.documents.inlinecollection.inlinecollection(v=vs.110).aspx
                    if (inline is InlineUIContainer container) {
                        ContentPresenter contentPresenter = container.Child as ContentPresenter;
                        object foundTagButton = contentPresenter.ContentTemplate.FindName("TagButton", contentPresenter);

                        if (button == foundTagButton) {
                            // The template is cleared before removal, then the loop stops at once,
                            // because the collection it enumerates has just changed.
                            contentPresenter.ContentTemplate = null;
                            paragraph.Inlines.Remove(container);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With FilterList false, the document is rebuilt from scratch: the new empty paragraph
        /// receives one token per selected tag, each appended at the end in the order of
        /// SelectedTags.
        /// </summary>
        private void TagTokenMessageReceived(TagTokenMessage msg) {
            if (!msg.FilterList && SelectedTags != null) {
                // Clear the original tokens
                Document.Blocks.Clear();

                var createdParagraph = new Paragraph();
                Document.Blocks.Add(createdParagraph);

                foreach (string tag in SelectedTags) {
                    ReplaceTextWithToken(tag);
                }
            }
        }

        /// <summary>
        /// Insert selected tag from the assist textbox
        /// </summary>
        private void TagListBox_PreviewKeyDown(object sender, KeyEventArgs e) {
            // The keys that confirm a choice in the text box also confirm it in the list;
            // Backspace hands focus back to the text so deleting continues there.
            if (e.Key == Key.Return || e.Key == Key.Tab || e.Key == Key.Space) {
                InsertTagFromListBox();
                e.Handled = true;
            } else if (e.Key == Key.Back) {
                Focus();
            }
        }

        private void TagListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            InsertTagFromListBox();
        }

        /// <summary>
        /// Both keyboard and double-click choices end here. The placeholder entry shown when
        /// nothing matches is never inserted, and the popup closes and the text box gets focus even
        /// when nothing was chosen.
        /// </summary>
        private void InsertTagFromListBox() {
            if (_tagListBox.SelectedIndex != -1) {
                string tag = _tagListBox.SelectedItem.ToString();
                if (!tag.Equals(PhoenixStrings.NoTagMatchWarning)) {
                    ReplaceTextWithToken(tag);
                    // Added after ReplaceTextWithToken, which detaches OnTextChanged while it
                    // edits, so the replaced text does not trigger a resync that would add the tag
                    // twice.
                    SelectedTags.Add(tag);

                    Messenger.Default.Send(new TagTokenMessage(SelectedTags, true));

                    _tagListBox.SelectedIndex = -1;
                }
            }
            _tagPopup.IsOpen = false;
            Focus();
        }
        /// <summary>
        /// Focus the assist list box when user pressed the down arrow key
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            ResetAssistListBoxLocation();

            // Runs before the key takes effect, so a fragment longer than one character still has
            // text after the deletion: "cam" refilters, while "c" leaves nothing and closes the
            // popup. OnTextChanged filters again after the deletion itself.
            if (e.Key == Key.Back) {
                if (CaretPosition.GetTextInRun(LogicalDirection.Backward).Length > 1) {
                    // Execute filter if text is not empty
                    FilterAssistBoxItemsSource();
                }else {
                    _tagPopup.IsOpen = false;
                }
            }

            // These keys are always handled here, so a typed space, tab or return never reaches
            // the document.
            if (e.Key == Key.Return || e.Key == Key.Space || e.Key == Key.Tab) {
                InsertTagFromListBox();
                e.Handled = true;
            }

            // Open the popup on downkey input.
            if (e.Key == Key.Down) {
                // Filtering with the text ignored opens the list with every unselected tag, even
                // before anything is typed; the filter also selects index 0, whose container then
                // gets focus.
                FilterAssistBoxItemsSource(true);
                _tagListBox.Focus();

                // Force the ListBox to set focus on the first ListBoxItem
                var listBoxItem = (ListBoxItem) _tagListBox.ItemContainerGenerator.ContainerFromItem(_tagListBox.SelectedItem);
                listBoxItem?.Focus();
                e.Handled = true;
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Every edit moves the popup to the caret and refilters, while only an edit that removed
        /// content, such as deleting a token, rebuilds SelectedTags, once per event.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e) {
            ResetAssistListBoxLocation();
            FilterAssistBoxItemsSource();


            if (e.Changes.Any()) {
                foreach (TextChange change in e.Changes) {
                    if (change.RemovedLength <= 0) {
                        continue;
                    }

                    UpdateSelectedTags();
                    break;
                }
            }
        }

        /// <summary>
        /// SelectedTags is rebuilt in document order from the tokens of the caret paragraph,
        /// reading each ContentPresenter's string content.
        /// </summary>
        private void UpdateSelectedTags() {
            Paragraph paragraph = CaretPosition.Paragraph;

            if (paragraph != null) {
                int tagCount = SelectedTags.Count;
                SelectedTags.Clear();
                foreach (Inline inline in paragraph.Inlines) {
                    if (inline is InlineUIContainer container) {
                        var contentPresenter = container.Child as ContentPresenter;
                        var text = contentPresenter.Content as string;
                        SelectedTags.Add(text);
                    }
                }

                // A message goes out only when the count changed, so an edit that keeps the same
                // number of tokens is not broadcast.
                if (tagCount != SelectedTags.Count) {
                    Messenger.Default.Send(new TagTokenMessage(SelectedTags, true));
                }
            }

        }

        #endregion

        #region Private methods

        /// <summary>
        /// Filter assit text box item source
        /// </summary>
        /// <param name="bIgnoreText"></param>
        private void FilterAssistBoxItemsSource(bool bIgnoreText = false) {
            // Without Tags, the list and popup are left as they were.
            if (Tags == null) {
                return;
            }

            IList<string> listFilteredTags = new List<string>();
            // Only the run before the caret counts as the typed fragment, so tokens and earlier
            // text are not part of the filter.
            string text = CaretPosition.GetTextInRun(LogicalDirection.Backward);
            if (text.Length > 0) {
                text = text.ToUpper();
                // The match is a case-insensitive prefix test, and names already selected are left
                // out: with Tags "Camera", "Car" and "Door", "Car" selected and "ca" typed, the
                // list holds only "Camera".
                listFilteredTags = Tags.Select(t => t.Name)
                        .Where(n => !string.IsNullOrEmpty(n) && n.ToUpper().StartsWith(text) &&
                                    !SelectedTags.Contains(n, StringComparer.CurrentCultureIgnoreCase)).ToList();
            } else {
                listFilteredTags = Tags.Select(t => t.Name)
                    .Where(n => !string.IsNullOrEmpty(n) && !SelectedTags.Contains(n, StringComparer.CurrentCultureIgnoreCase)).ToList();
            }

            // An empty result becomes the single NoTagMatchWarning entry, so the popup still opens
            // and tells the user nothing matched; InsertTagFromListBox ignores that entry.
            if (listFilteredTags.Count == 0) {
                listFilteredTags.Add(PhoenixStrings.NoTagMatchWarning);
            }

            FilteredTags.Clear();
            FilteredTags.AddRange(listFilteredTags);

            _tagListBox.SelectedIndex = 0;

            if (FilteredTags.Count() == 0 || 
                (!bIgnoreText && text.Length == 0)) {
                _tagPopup.IsOpen = false;
                _tagListBox.SelectedIndex = -1;
                _tagListBox.Visibility = Visibility.Collapsed;
            } else {
                _tagPopup.IsOpen = true;
                _tagListBox.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Reset the location assist list box
        /// </summary>
        private void ResetAssistListBoxLocation() {
            // Positions are clamped to at least 20 and placed 20 below the caret line: a caret
            // rectangle at (5, 3) gives (20, 20), and one at (50, 30) gives (50, 50), both before
            // the padding is added.
            Rect rect = CaretPosition.GetCharacterRect(LogicalDirection.Forward);

            double left = rect.X < 20 ? 20 : rect.X;
            double top = rect.Y < 20 ? 20 : rect.Y + 20;

            left += Padding.Left;
            top += Padding.Top;

            _tagPopup.PlacementRectangle = new Rect(new Point(left, top), new Size(0, 0));
        }

        /// <summary>
        /// OnTextChanged is detached during the edit, so inserting a token neither refilters nor
        /// resyncs SelectedTags; the caller updates SelectedTags itself.
        /// </summary>
        private void ReplaceTextWithToken(string inputText) {
            TextChanged -= OnTextChanged;
            Paragraph paragraph = CaretPosition.Paragraph;

            if (paragraph != null && inputText.Length > 0) {
                // The run at the caret, when its text is a case-insensitive prefix of the tag, is
                // taken as the typed fragment and replaced in place by the token; for example
                // typed "ca" becomes the "Camera" token.
                if (CaretPosition.Parent is Run run && run.Parent == paragraph && inputText.ToUpper().StartsWith(run.Text.ToUpper())) {
                    InlineUIContainer container = CreateTokenContainer(inputText);
                    paragraph.Inlines.InsertBefore(run, container);
                    paragraph.Inlines.Remove(run);
                }else {
                    // When the caret is not in a matching run, the token is appended after the
                    // last inline and the caret moves to the document end, so successive calls
                    // keep their order.
                    InlineUIContainer container = CreateTokenContainer(inputText);
                    if (paragraph.Inlines.LastInline != null) {
                        paragraph.Inlines.InsertAfter(paragraph.Inlines.LastInline, container);
                    } else {
                        paragraph.Inlines.Add(container);
                    }
                    var position = CaretPosition;
                    position = position.DocumentEnd;
                    CaretPosition = position;
                }
            }
            TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Create a token with a ContentPresenter
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        private InlineUIContainer CreateTokenContainer(object token) {
            var tokenContainer = new InlineUIContainer(new ContentPresenter() {
                Content = token,
                ContentTemplate = TokenTemplate
            });
            tokenContainer.BaselineAlignment = BaselineAlignment.Baseline;
            return tokenContainer;
        }

        #endregion

        #region Dependency property registration

        /// <summary>
        /// None of these registrations gives a default value, so every property is null until the
        /// host sets or binds it.
        /// </summary>
        public static readonly DependencyProperty TokenTemplateProperty = DependencyProperty.Register("TokenTemplate", typeof(DataTemplate), typeof(TokenizingControl));
        public static readonly DependencyProperty TagListProperty = DependencyProperty.Register("Tags", typeof(IAsyncCollection<ISerTag>), typeof(TokenizingControl));
        public static readonly DependencyProperty FilteredTagListProperty = DependencyProperty.Register("FilteredTags", typeof(IAsyncCollection<string>), typeof(TokenizingControl));
        public static readonly DependencyProperty SelectedTagListProperty = DependencyProperty.Register("SelectedTags", typeof(ObservableCollection<string>), typeof(TokenizingControl));

        #endregion
    }
}
