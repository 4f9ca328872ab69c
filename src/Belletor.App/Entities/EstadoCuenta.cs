/*
 * Holds a user's account state: daily salary, periodicity text, maximum and available capacity,
 * and balance, with no logic of its own.
 */
namespace Belletor.App.Entities
{
    public class EstadoCuenta
    {
        public long IdUser { get; set; }
        public decimal SalarioDiario { get; set; }
        public string Periodicidad { get; set; }
        public decimal CapacidadMaxima { get; set; }
        public decimal CapacidadDisponible { get; set; }
        public decimal Balance { get; set; }
    }
}
