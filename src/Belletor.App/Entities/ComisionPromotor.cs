/*
 * One commission movement shown to a promotor: amount, date, concept and movement status, plus
 * nullable flags for which documents were verified. The display properties derive from
 * IdCatEstatusMovimiento, treating EstatusMovimiento.Aceptado (3) as done and every other value,
 * Cancelado and Liquidado included, as pending.
 */
using System;
using Xamarin.Forms;

namespace Belletor.App.Entities
{
    public class ComisionPromotor
    {
        public long IdTransaccion { get; set; }
        public long? IdCredito { get; set; }
        public decimal Monto { get; set; }
        public DateTime Fecha { get; set; }
        public long? IdUserHolderPromotor { get; set; }
        public string Concepto { get; set; }
        public int IdCatEstatusMovimiento { get; set; }
        public string Estatus { get; set; }

        public bool? IneVerificada { get; set; }
        public bool? PasaporteVerificado { get; set; }
        public bool? ContratoVerificado { get; set; }
        public bool? SolicitudVerificado { get; set; }
        public bool? ComprobanteDomicilioVerificado { get; set; }
        public bool? ComprobanteIngresosVerificado { get; set; }

        public string Descripcion { get; set; }

        /// <summary>
        /// Long date pattern "D" in the "es" culture; a new CultureInfo is built on each read.
        /// </summary>
        public string FechaString => Fecha.ToString("D", new System.Globalization.CultureInfo("es"));

        /// <summary>
        /// The description shows only while the movement is not accepted.
        /// </summary>
        public bool IsVisibleDescripcion => IdCatEstatusMovimiento != EstatusMovimiento.Aceptado;

        public string EstatusText
        {
            get
            {
                if (IdCatEstatusMovimiento == EstatusMovimiento.Aceptado)
                {
                    return "Completado";
                }
                else
                {
                    return "Pendiente";
                }
            }
        }
        /// <summary>
        /// Xamarin.Forms colors: DarkGreen for Aceptado, DarkBlue for any other status, matching
        /// EstatusText.
        /// </summary>
        public Color EstatusColor
        {
            get
            {
                if (IdCatEstatusMovimiento == EstatusMovimiento.Aceptado)
                {
                    return Color.DarkGreen;
                }
                else
                {
                    return Color.DarkBlue;
                }
            }
        }

    }
}
