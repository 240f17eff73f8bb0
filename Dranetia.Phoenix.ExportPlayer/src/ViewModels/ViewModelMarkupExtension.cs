/*
 * Maps a view name to its view model by swapping the namespace segment, for example A.Views.Main
 * to A.ViewModels.Main, and supplies the Unity container from ViewModelLocator.
 */
using System;
using Dranetia.Phoenix.Common.ViewModel;
using Unity;

namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
    public class ViewModelMarkupExtension : Common.ViewModel.ViewModelMarkupExtension
    {
        protected override Type GetTypeByName(string viewModelName)
        {
            return Type.GetType(viewModelName.Replace(".Views.", ".ViewModels."));
        }

        public override IUnityContainer Container => ViewModelLocator.Container;
    }
}
