/*
 * Plain data holder with one text field per reviewed item, so each screen picks out only the
 * comments that concern it, as the INE screen does with Ine.
 */
namespace Belletor.App.Entities
{
    /// <summary>
    /// The reviewer's comment on each field of the client's data, the text twin of
    /// ClienteDatosValidados; a blank value means no comment.
    /// </summary>
    public class UserDatosValidadosObservacione
    {
        public string Nombre { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        public string SueldoDiario { get; set; }
        public string DiaPago { get; set; }
        public string DiaPago2 { get; set; }
        public string FechaIngreso { get; set; }
        public string Clabe { get; set; }
        public string Banco { get; set; }
        public string Rfc { get; set; }
        public string Curp { get; set; }
        public string NumeroEmpleado { get; set; }
        public string Email { get; set; }
        public string FechaNacimiento { get; set; }
        public string LugarNacimiento { get; set; }
        public string EstadoCivil { get; set; }
        public string CodigoPostal { get; set; }
        public string Colonia { get; set; }
        public string Calle { get; set; }
        public string NumeroExterior { get; set; }
        public string NumeroInterior { get; set; }
        /// <summary>
        /// Read by IneViewModel.GetObservaciones; a null, empty or whitespace value there leaves
        /// HasObservaciones false on the INE screen.
        /// </summary>
        public string Ine { get; set; }
        public string Pasaporte { get; set; }
        public string ComprobanteDomicilio { get; set; }
        public string ComprobanteIngresos { get; set; }
        public string Contrato { get; set; }
        public string FirmaDigital { get; set; }
    }
}
