/*
 * Income requirements of one financial product: Ingreso, Periodicidad, minimum and maximum debt
 * capacity, and two pay days, each as a base flag plus Cliente and Promotor variants.
 */
namespace Belletor.App.Entities
{
    public class IngresosRequeridos
    {
        public long IdProductoFinanciero { get; set; }
        public bool Ingreso { get; set; }
        public bool IngresoCliente { get; set; }
        public bool IngresoPromotor { get; set; }
        public bool Periodicidad { get; set; }
        public bool PeriodicidadCliente { get; set; }
        public bool PeriodicidadPromotor { get; set; }
        public bool CapacidadDeudaMinima { get; set; }
        public bool CapacidadDeudaMinimaCliente { get; set; }
        public bool CapacidadDeudaMinimaPromotor { get; set; }
        public bool CapacidadDeudaMaxima { get; set; }
        public bool CapacidadDeudaMaximaCliente { get; set; }
        public bool CapacidadDeudaMaximaPromotor { get; set; }
        /// <summary>
        /// DiaPago and DiaPago2 match the two nullable pay-day fields of DatosCliente, as the
        /// capacity triples match its CapacidadDeudaMinima and CapacidadDeudaMaxima.
        /// </summary>
        public bool DiaPago { get; set; }
        public bool DiaPagoCliente { get; set; }
        public bool DiaPagoPromotor { get; set; }
        public bool DiaPago2 { get; set; }
        public bool DiaPago2Cliente { get; set; }
        public bool DiaPago2Promotor { get; set; }
    }
}
