using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.Configuration;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// Naming a custom field of the systems list: one site already holds the field "Zone".
    /// </summary>
    public class CustomFieldTests
    {
        private static AddCustomFieldWindowViewModel NewViewModel()
        {
            var site = new SystemConfigurationModel { ServerAddress = "127.0.0.1" };
            site.CustomFields.Add(new CustomFieldModel("Zone") { Value = "North" });
            var configuration = new ConfigurationModel();
            configuration.Sites.Add(site);
            var loginManager = Substitute.For<ILoginManager>();
            loginManager.ConfigurationModel.Returns(configuration);
            return new AddCustomFieldWindowViewModel(loginManager);
        }

        [Fact]
        public void NewNameIsSavedTrimmedAndClosesTheDialog()
        {
            var viewModel = NewViewModel();
            var dialog = new ClosedDialog();

            // The trailing space is trimmed on save, so "Floor 2 " is kept as "Floor 2".
            viewModel.NewCustomFieldName = "Floor 2 ";
            viewModel.SaveCommand.Execute(dialog);

            Assert.True(viewModel.DialogResult);
            Assert.True(dialog.Closed);
            Assert.Equal("Floor 2", viewModel.NewCustomFieldName);
        }

        [Fact]
        public void NameAnySiteHoldsIsRefusedWhateverItsCase()
        {
            var viewModel = NewViewModel();
            var dialog = new ClosedDialog();

            // "ZONE" matches "Zone" because case is ignored. Saving is refused and the error text
            // set. The command stays disabled while the name is taken.
            viewModel.NewCustomFieldName = "ZONE";
            viewModel.SaveCommand.Execute(dialog);

            Assert.Equal(PhoenixStrings.CustomFieldExistingNameError, viewModel.ErrorText);
            Assert.False(viewModel.DialogResult);
            Assert.False(dialog.Closed);
            Assert.False(viewModel.SaveCommand.CanExecute(dialog));
        }

        [Fact]
        public void RenamingAFieldToItsOwnNameIsNoDuplicate()
        {
            var viewModel = NewViewModel();
            // Selecting an existing field turns on edit mode. There the field's own name, in any
            // case, does not count as taken.
            viewModel.SelectedFieldName = "Zone";

            viewModel.NewCustomFieldName = "zone";
            viewModel.SaveCommand.Execute(new ClosedDialog());

            Assert.True(viewModel.IsEditMode);
            Assert.True(viewModel.DialogResult);
        }

        [Fact]
        public void NameWithOtherCharactersIsNotTaken()
        {
            var viewModel = NewViewModel();
            viewModel.NewCustomFieldName = "Floor";

            // The setter rejects the name at once: the error text is set and the previous value
            // "Floor" stays.
            viewModel.NewCustomFieldName = "Floor/2";

            Assert.Equal(PhoenixStrings.CustomFieldNameInvalidInputError, viewModel.ErrorText);
            Assert.Equal("Floor", viewModel.NewCustomFieldName);
        }
    }
}
