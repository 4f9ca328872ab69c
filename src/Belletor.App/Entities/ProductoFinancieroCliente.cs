/*
 * Per-client limits for a financial product that notify bindings when the available amount, the
 * maximum amount or the debt capacity changes.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Belletor.App.Entities
{
    public class ProductoFinancieroCliente : INotifyPropertyChanged
    {
        private decimal montoDisponible;
        private decimal montoMaximo;
        private decimal capacidadDeuda;
        public long IdUser { get; set; }
        public long IdHolder { get; set; }
        public long IdProductoFinanciero { get; set; }
        public long IdModalidadProducto { get; set; }
        public string ModalidadProducto { get; set; }
        /// <summary>
        /// Only this setter and those of MontoMaximo and CapacidadDeuda raise PropertyChanged; the
        /// other properties do not, so a bound view won't see later changes to them.
        /// </summary>
        public decimal MontoDisponible { get => montoDisponible; set { montoDisponible = value; OnPropertyChanged(); } }
        public decimal MontoMinimo { get; set; }
        public decimal MontoMaximo { get => montoMaximo; set { montoMaximo = value; OnPropertyChanged(); } }
        public decimal PlazoMinimo { get; set; }
        public decimal PlazoMaximo { get; set; }
        public decimal CapacidadDeuda { get => capacidadDeuda; set { capacidadDeuda = value; OnPropertyChanged(); } }
        public decimal SueldoDiario { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling setter's name, and the event fires even when the
        /// new value equals the old one.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
