/*
 * Employment-data requirements of one financial product: company, hire date, salary, position and
 * employee number each get a base flag plus a Cliente and a Promotor flag, fifteen booleans in
 * five triples.
 */
namespace Belletor.App.Entities
{
    public class DatosLaboralesRequeridos
    {
        public long IdProductoFinanciero { get; set; }
        public bool Empresa { get; set; }
        public bool EmpresaCliente { get; set; }
        public bool EmpresaPromotor { get; set; }
        public bool FechaIngreso { get; set; }
        public bool FechaIngresoCliente { get; set; }
        public bool FechaIngresoPromotor { get; set; }
        public bool Sueldo { get; set; }
        public bool SueldoCliente { get; set; }
        public bool SueldoPromotor { get; set; }
        public bool Puesto { get; set; }
        public bool PuestoCliente { get; set; }
        public bool PuestoPromotor { get; set; }
        public bool NumeroEmpleado { get; set; }
        public bool NumeroEmpleadoCliente { get; set; }
        public bool NumeroEmpleadoPromotor { get; set; }
    }
}
