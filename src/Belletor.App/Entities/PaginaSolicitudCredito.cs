/*
 * One ordered page of a credit request, storing its image as bytes and exposing it as an
 * ImageSource.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using System.IO;

namespace Belletor.App.Entities
{
    public class PaginaSolicitudCredito
    {
        public string Pagina { get; set; }

        /// <summary>
        /// Excluded from JSON; each load opens a fresh MemoryStream over ImageBytes, which must be
        /// non-null by then.
        /// </summary>
        [JsonIgnore]
        public ImageSource Image => ImageSource.FromStream(() => new MemoryStream(ImageBytes));

        public byte[] ImageBytes { get; set; }
        public int Orden { get; set; }
    }
}
