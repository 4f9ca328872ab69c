using System;

namespace Belletor.App.Entities
{
    /// <summary>
    /// Amount and term sent to the "Comision" controller for the fee summary, and with the due
    /// date of that summary to the "Pagare" controller for the promissory note.
    /// </summary>
    public class SolicitudComision
    {
        public long IdHolder { get; set; }
        public long IdUser { get; set; }
        public int IdModalidadAsignacion { get; set; }
        public decimal Monto { get; set; }
        public long IdProductoFinanciero { get; set; }
        public int Plazo { get; set; }
        public DateTime FechaVencimiento { get; set; }
    }
}
