/*
 * Editable copy of a data source that keeps a text NumberInput and the nullable Number in step.
 * The constructor wraps the same SerDataSource and copies the source's values in. UpdateProperties
 * writes Number out as text, and setting NumberInput parses the text back into Number.
 */
using System.ComponentModel.DataAnnotations;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// Wrapper on sourcedataSource model to handle edits.
    /// </summary>
    public class EditDataSourceModel : IxmeriaDataSourceModel
    {
        private string _numberInput;

        public EditDataSourceModel(IxmeriaDataSourceModel dataSource) : base(dataSource.SerDataSource)
        {
            dataSource.CopyTo(this);
        }

        protected override void UpdateProperties()
        {
            base.UpdateProperties();
            // For example, Number 7 gives "7", and a null Number gives an empty string.
            NumberInput = (Number.HasValue) ? Number.ToString() : string.Empty;
        }

        /// <summary>
        /// Gets or sets the number input string.
        /// </summary>
        [NumberInputValidator]
        public string NumberInput
        {
            get
            {
                return _numberInput;
            }

            set
            {
                // Unchanged text is ignored, so nothing is re-notified or re-parsed.
                if ( _numberInput.IsDifferent(value))
                {
                    _numberInput = value;
                    NotifyPropertyChanged("NumberInput");
                    ParseNumberInput();
                }
            }
        }

        private void ParseNumberInput()
        {
            // For example, "12" sets Number to 12, and "-3" sets -3, which the validator then
            // rejects. Text such as "abc", an empty string or a value out of int range sets Number
            // to null.
            if (int.TryParse(_numberInput, out var number))
            {
                Number = number;
            }
            else
            {
                Number = null;
            }
        }
    }
}
