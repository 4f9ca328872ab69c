/*
 * Document requirements of one financial product: INE, Pasaporte, FirmaDigital, Contrato, Selfie,
 * ComprobanteDomicilio and ComprobanteIngresos each get a base flag with Cliente and Promotor
 * variants.
 */
namespace Belletor.App.Entities
{
    public class DocumentacionRequeridos
    {
        public long IdProductoFinanciero { get; set; }
        public bool INE { get; set; }
        public bool INECliente { get; set; }
        public bool INEPromotor { get; set; }
        /// <summary>
        /// Only INE, Pasaporte, FirmaDigital and Contrato carry an IdModalidad int; Selfie and the
        /// two comprobantes have flags alone. Each document has a matching validation int on
        /// ClienteConfiguracion.
        /// </summary>
        public int IdModalidadINE { get; set; }
        public bool Pasaporte { get; set; }
        public bool PasaporteCliente { get; set; }
        public bool PasaportePromotor { get; set; }
        public int IdModalidadPasaporte { get; set; }
        public bool FirmaDigital { get; set; }
        public bool FirmaDigitalCliente { get; set; }
        public bool FirmaDigitalPromotor { get; set; }
        public int IdModalidadFirmaDigital { get; set; }
        public bool Contrato { get; set; }
        public bool ContratoCliente { get; set; }
        public bool ContratoPromotor { get; set; }
        public int IdModalidadContrato { get; set; }
        public bool Selfie { get; set; }
        public bool SelfieCliente { get; set; }
        public bool SelfiePromotor { get; set; }
        public bool ComprobanteDomicilio { get; set; }
        public bool ComprobanteDomicilioCliente { get; set; }
        public bool ComprobanteDomicilioPromotor { get; set; }
        public bool ComprobanteIngresos { get; set; }
        public bool ComprobanteIngresosCliente { get; set; }
        public bool ComprobanteIngresosPromotor { get; set; }
    }
}
