/*
 * Text block that hands its layout-time text formatting to a SiteIDTextBlockHelper, passing itself
 * in through ITextBlock. The explicit interface members forward the helper's inline, size, tooltip
 * and measure calls to the inherited WPF members, so the helper works against the interface and
 * not the concrete control.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Prime.User
{
    public class SiteIDTextBlock : CenterTrimmedTextBlock, ITextBlock
    {
        private readonly SiteIDTextBlockHelper _helper;

        public SiteIDTextBlock()
        {
            _helper = new SiteIDTextBlockHelper(this);
        }

        ICollection<Inline> ITextBlock.Inlines => Inlines;

        protected override void SetText(double availableWidth)
        {
            _helper.SetText(UntrimmedText, availableWidth);
        }

        Size ITextBlock.DesiredSize => DesiredSize;

        object ITextBlock.ToolTip
        {
            get => ToolTip;
            set => ToolTip = value;
        }

        void ITextBlock.Measure(Size size)
        {
            Measure(size);
        }
    }
}
