using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// Editing a camera of the source list: the edit copy takes the camera's name and id, and its
    /// number follows the number text typed.
    /// </summary>
    public class SourceEditTests
    {
        /// <summary>
        /// The camera's number is 2, so any later change to it would come from the edit leaking
        /// back.
        /// </summary>
        private static IxmeriaDataSourceModel Camera() => new IxmeriaDataSourceModel { Name = "Dock", ID = "ds-2", Number = 2 };

        [Fact]
        public void EditCopyTakesNameAndIdAndLeavesTheCameraAlone()
        {
            var camera = Camera();

            var edit = new EditDataSourceModel(camera);
            edit.Name = "Loading dock";
            // The number is set only through its text; Number is read back from that text.
            edit.NumberInput = "42";

            Assert.Equal("ds-2", edit.DataSourceID);
            Assert.Equal(42, edit.Number);
            // Edits stay on the copy: the camera keeps its name and number.
            Assert.Equal("Dock", camera.Name);
            Assert.Equal(2, camera.Number);
            Assert.NotEqual(camera, edit);
        }

        [Fact]
        public void NumberTextThatIsNoNumberClearsTheNumberAndFailsValidation()
        {
            var edit = new EditDataSourceModel(Camera());
            var context = new ValidationContext(edit) { MemberName = nameof(EditDataSourceModel.NumberInput) };
            var results = new List<ValidationResult>();

            edit.NumberInput = "4x";

            // Text that does not parse leaves no number at all.
            Assert.Null(edit.Number);
            Assert.False(Validator.TryValidateProperty(edit.NumberInput, context, results));
            // TryValidateProperty checks the value passed, not the property's current value:
            // negative text fails and empty text passes.
            Assert.False(Validator.TryValidateProperty("-3", context, results));
            Assert.True(Validator.TryValidateProperty("", context, results));
        }
    }
}
