/*
 * Holds one navigation item's name, description, image and rating for DataContract serialization.
 * ItemImage returns the stored path prefixed with App.BaseImageUrl.
 */
using System.Runtime.Serialization;
using Xamarin.Forms.Internals;

namespace Belletor.App.Models.Navigation
{
    [Preserve(AllMembers = true)]
    [DataContract]
    public class NavigationModel
    {
        private string itemImage;

        [DataMember(Name = "itemName")]
        public string ItemName { get; set; }

        [DataMember(Name = "itemDescription")]
        public string ItemDescription { get; set; }

        [DataMember(Name = "itemImage")]
        public string ItemImage
        {
            get
            {
                // The setter keeps the raw path and each read adds the prefix, so a null path
                // reads back as the base URL alone.
                return App.BaseImageUrl + itemImage;
            }
            set
            {
                itemImage = value;
            }
        }

        [DataMember(Name = "itemRating")]
        public double ItemRating { get; set; }
    }
}
