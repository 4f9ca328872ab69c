/*
 * Exposes a navigation list that a data-contract serializer fills from the "navigationList" key,
 * plus a command for tapped items. [Preserve(AllMembers = true)] keeps the linker from stripping
 * members that are reached only by reflection or binding.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Belletor.App.Models.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Belletor.App.ViewModels.Navigation
{
    [Preserve(AllMembers = true)]
    [DataContract]
    public class NavigationViewModel
    {
        Command<object> itemTappedCommand;
        public NavigationViewModel()
        {
		}

        public Command<object> ItemTappedCommand
        {
            get
            {
                // Built on first read and reused afterwards, so every binding shares one Command.
                return itemTappedCommand == null ? (itemTappedCommand = new Command<object>(NavigateToNextPage)) : itemTappedCommand;
            }
        }

		[DataMember(Name = "navigationList")]
		public ObservableCollection<Models.Navigation.NavigationModel> NavigationList
		{
			get;
			set;
		}

		private void NavigateToNextPage(object selectedItem)
		{
		}
	}
}
