/*
 * Credit-application image with Url, Orden and raw bytes; Image wraps ImageBytes in a new
 * MemoryStream each time it loads.
 */
using System.IO;
using Xamarin.Forms;

namespace Belletor.App.Entities
{
    public class ImagenSolicitudCredito
    {
        public string Url { get; set; }
        public ImageSource Image => ImageSource.FromStream(() => new MemoryStream(ImageBytes));
        public byte[] ImageBytes { get; set; }
        public int Orden { get; set; }
    }
}
