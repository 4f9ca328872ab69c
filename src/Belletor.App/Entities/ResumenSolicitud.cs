/*
 * Summarizes a credit request: bank, Clabe, amount, fee and due date, with Total = Monto +
 * Comision, e.g. 1000 + 50 = 1050.
 */
using System;

namespace Belletor.App.Entities
{
    public class ResumenSolicitud
    {
        public string Banco { get; set; }
        public string Clabe { get; set; }
        public decimal Monto { get; set; }
        public decimal Comision { get; set; }
        public DateTime FechaVencimiento { get; set; }
        public decimal Total => Monto + Comision;
    }
}
