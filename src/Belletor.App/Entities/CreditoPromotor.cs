/*
 * A credit as listed for a promotor: client, amount, term, status and photo, with text and color
 * derived for display. EstatusHistorialText and EstatusHistorialColor map IdEstatusCredito through
 * EstatusCredito. Only Cancelado, EnProceso and Aceptado get a label and color, so Solicitado (4)
 * or any unknown id yields an empty string and Transparent.
 */
using System;
using System.Drawing;

namespace Belletor.App.Entities
{
    public class CreditoPromotor
    {
        public long IdCredito { get; set; }
        public long IdUserHolderPromotor { get; set; }
        public long IdUserHolderCliente { get; set; }
        public long IdUserHolderProductoFinanciero { get; set; }
        public string Cliente { get; set; }
        public DateTime Fecha { get; set; }
        public string Busqueda { get; set; }
        public int IdEstatusCredito { get; set; }
        public string FotoCliente { get; set; }
        public decimal Monto { get; set; }
        public int Plazo { get; set; }
        public int IdCatUnidadPlazo { get; set; }
        public string UnidadPlazo { get; set; }
        public string Rfc { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// Long date in the "es" culture, the same format as ComisionPromotor.FechaString.
        /// </summary>
        public string FechaString => Fecha.ToString("D", new System.Globalization.CultureInfo("es"));
        /// <summary>
        /// True only when FotoCliente has a non-whitespace value; null, empty or blank strings
        /// count as no photo.
        /// </summary>
        public bool HasFotoCliente => !string.IsNullOrWhiteSpace(FotoCliente);


        public string EstatusHistorialText
        {
            get
            {
                switch (IdEstatusCredito)
                {
                    case EstatusCredito.Cancelado:
                        return "Cancelado";
                    case EstatusCredito.EnProceso:
                        return "En Proceso";
                    case EstatusCredito.Aceptado:
                        return "Aceptado";
                    default:
                        return string.Empty;
                }
            }
        }
        public Color EstatusHistorialColor
        {
            get
            {
                switch (IdEstatusCredito)
                {
                    case EstatusCredito.Cancelado:
                        return Color.DarkRed;
                    case EstatusCredito.EnProceso:
                        return Color.CornflowerBlue;
                    case EstatusCredito.Aceptado:
                        return Color.DarkGreen;
                    default:
                        return Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Plural word for the term unit taken from IdCatUnidadPlazo, not from the UnidadPlazo
        /// string: 1 Semanas, 2 Quincenas, 3 Catorcenas, 4 Mensualidades, anything else the generic
        /// Plazos; for example, IdCatUnidadPlazo 2 gives "Quincenas".
        /// </summary>
        public string UnidadPlazoPlural
        {
            get
            {
                switch (IdCatUnidadPlazo)
                {
                    case 3:
                        return "Catorcenas";
                    case 4:
                        return "Mensualidades";
                    case 2:
                        return "Quincenas";
                    case 1:
                        return "Semanas";
                    default:
                        return "Plazos";
                }
            }
        }
    }
}
