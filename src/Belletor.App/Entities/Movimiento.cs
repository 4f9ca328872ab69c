/*
 * Describes one account movement and derives display values from it: a status label and color from
 * EstatusMovimiento, the fee as Cargo minus Monto, and formatted amount, date and time strings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Belletor.App.Entities
{
    public class Movimiento
    {
        public DateTime Fecha { get; set; }
        public string Concepto { get; set; }
        public decimal Monto { get; set; }
        public decimal Cargo { get; set; }
        public int EstatusMovimiento { get; set; }
        public string UrlPdf { get; set; }
        public string Estatus
        {
            get
            {
                // Maps the numeric status to its label; Aceptado shows as "Transferido", and any
                // unmatched value yields an empty string.
                switch (EstatusMovimiento)
                {
                    case Entities.EstatusMovimiento.EnProceso:
                        return "En Proceso";
                    case Entities.EstatusMovimiento.Cancelado:
                        return "Cancelado";
                    case Entities.EstatusMovimiento.Aceptado:
                        return "Transferido";
                    case Entities.EstatusMovimiento.Liquidado:
                        return "Liquidado";
                    default:
                        return "";
                }
            }
        }

        public Color ColorEstatus
        {
            get
            {
                // Uses the same status cases as Estatus, so each label keeps its color; unmatched
                // values fall back to black.
                switch (EstatusMovimiento)
                {
                    case Entities.EstatusMovimiento.EnProceso:
                        return Color.Goldenrod;
                    case Entities.EstatusMovimiento.Cancelado:
                        return Color.DarkRed;
                    case Entities.EstatusMovimiento.Aceptado:
                        return Color.DarkBlue;
                    case Entities.EstatusMovimiento.Liquidado:
                        return Color.DarkGreen;
                    default:
                        return Color.Black;
                }
            }
        }

        /// <summary>
        /// Fee is what was charged beyond the amount, e.g. Cargo 1050 and Monto 1000 give 50; it is
        /// negative if Cargo is below Monto.
        /// </summary>
        public decimal Comision => Cargo - Monto;

        /// <summary>
        /// Formats both values with the current culture's currency format and ends with a line
        /// break.
        /// </summary>
        public string MontosString => Monto.ToString("C") + " + " + Comision.ToString("C") + Environment.NewLine;

        /// <summary>
        /// Full date with short time in Spanish (Spain) formatting; a new culture object is created
        /// on each read.
        /// </summary>
        public string FechaHoraString => Fecha.ToString("f", CultureInfo.CreateSpecificCulture("es-Es"));

        public string FechaString => Fecha.ToString("D", CultureInfo.CreateSpecificCulture("es-Es"));

        /// <summary>
        /// Uses 24-hour time, so 15:05 rather than 3:05.
        /// </summary>
        public string HoraString => Fecha.ToString("HH:mm");
    }
}
