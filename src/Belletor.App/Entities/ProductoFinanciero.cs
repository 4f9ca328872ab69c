/*
 * Describes a financial product as held by a user: amount and term ranges with their units,
 * interest, fee and product modes, status, balance and an optional due date. Alongside each mode's
 * text it keeps the numeric id, and ItemImage turns the assignment-mode id into an icon file name.
 */
using Newtonsoft.Json;
using System;

namespace Belletor.App.Entities
{
    /// <summary>
    /// When read or written with Newtonsoft.Json, property names act as keys, so renaming any of
    /// them, ModadliadComision included, changes which field it binds.
    /// </summary>
    public class ProductoFinanciero
    {
        public long IdUserHolderProductoFinanciero { get; set; }
        public long IdProductoFinanciero { get; set; }
        public string NombreProductoFinanciero { get; set; }
        public int Orden { get; set; }
        public int PlazoMinimo { get; set; }
        public int PlazoMaximo { get; set; }
        public int IdCatUnidadPlazo { get; set; }
        public string UnidadPlazo { get; set; }
        public string UnidadMonto { get; set; }
        public string ModalidadProducto { get; set; }
        public string ModalidadInteres { get; set; }
        public string ModadliadComision { get; set; }
        public decimal MontoInicial { get; set; }
        public decimal MontoFinal { get; set; }
        public int IdCatUnidadMonto { get; set; }
        public int IdModalidadComision { get; set; }
        public int IdModalidadInteres { get; set; }
        public int IdModalidadProducto { get; set; }
        /// <summary>
        /// Nullable, so an absent status id stays null rather than 0; FechaVencimiento below works
        /// the same way.
        /// </summary>
        public int? IdCatEstatusProductoFinanciero { get; set; }
        public string Estatus { get; set; }
        public long IdHolder { get; set; }
        public int IdModalidadAsignacion { get; set; }
        public string ModalidadAsignacion { get; set; }
        public decimal Monto { get; set; }
        public decimal Saldo { get; set; }
        public long IdUserHolder { get; set; }
        public long IdUser { get; set; }
        public DateTime? FechaVencimiento { get; set; }

        /// <summary>
        /// Ignored by JSON; Transferencia, PagoServicios and TiempoAire each map to an icon file,
        /// and any other value maps to an empty string.
        /// </summary>
        [JsonIgnore]
        public string ItemImage
        {
            get
            {
                switch (IdModalidadAsignacion)
                {
                    case Entities.ModalidadAsignacion.Transferencia:
                        return "ic_transferencia_w.png";
                    case Entities.ModalidadAsignacion.PagoServicios:
                        return "ic_pago_de_servicios_w.png";
                    case Entities.ModalidadAsignacion.TiempoAire:
                        return "ic_tiempo_aire_w.png";
                    default:
                        return "";
                }
            }
        }
    }
}
