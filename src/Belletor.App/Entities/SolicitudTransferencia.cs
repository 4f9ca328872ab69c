using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Belletor.App.Entities
{
    /// <summary>
    /// Transfer request sent to the "Transferencia" controller; the screens bind Monto and Plazo,
    /// so those two raise PropertyChanged.
    /// </summary>
    public class SolicitudTransferencia : INotifyPropertyChanged
    {
        private decimal monto;
        private int plazo;
        public int IdModalidadAsignacion { get; set; }
        public long IdUser { get; set; }
        public long IdHolder { get; set; }
        public long IdProductoFinanciero { get; set; }
        public string Pin { get; set; }
        public decimal Monto { get => monto; set { monto = value; OnPropertyChanged(); } }
        public int Plazo { get => plazo; set { plazo = value; OnPropertyChanged(); } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
