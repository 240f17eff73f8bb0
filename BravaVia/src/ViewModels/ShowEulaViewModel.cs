/*
 * Supplies the heading and subheading texts for the license screen from the resource class; unlike
 * the other view models here, it takes no main view model or bootstrapper.
 */
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;

namespace BravaVia.ViewModels
{
    public class ShowEulaViewModel
    {
        #region Constructors
        public ShowEulaViewModel()
        { }
        #endregion Constructors

        #region Properties
        public string EulaScreenSubHeading
        {
            get { return ResourceStrings.strEulaScreenSubHeading; }
        }

        public string EulaScreenHeading
        {
            get { return ResourceStrings.strEulaScreenHeading; }
        }
        #endregion
    }
}
