/*
 * Control order that switches a tab to the stored layout type, applying the change synchronously
 * and returning a completed task.
 */
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Tab;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ControlOrder
{
    public class ChangeLayoutOrder : TabControlOrder
    {
        private readonly LayoutType _layout;

        public ChangeLayoutOrder(LayoutType layout)
        {
            _layout = layout;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            // ChangeLayout runs synchronously here, so the task returned below is already complete
            // and does not reflect the change's outcome.
            tabViewModel.ChangeLayout(_layout);           

            return Task.FromResult(true);
        }

        public override string ToString()
        {
            return $"{nameof(ChangeLayoutOrder)} - {_layout}";
        }
    }
}
