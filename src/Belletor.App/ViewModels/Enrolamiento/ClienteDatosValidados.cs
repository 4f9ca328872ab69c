/*
 * Holds one long user id and one int per enrollment item, grouped by the section comments into
 * personal data, address, employment, files and account, with Email on its own. It only carries
 * values and has no logic, so what each int means is set by the code that fills and reads it.
 */
namespace Belletor.App.ViewModels.Enrolamiento
{
    public class ClienteDatosValidados
    {
        /// <summary>
        /// The only long member; every other property is an int.
        /// </summary>
        public long IdUser { get; set; }

        //Datos Personales
        public int Nombre { get; set; }
        public int ApellidoPaterno { get; set; }
        public int ApellidoMaterno { get; set; }
        public int Telefono { get; set; }
        public int Sexo { get; set; }
        public int FechaNacimiento { get; set; }
        public int EstadoCivil { get; set; }
        public int LugarNacimiento { get; set; }

        //Domicilio
        public int Calle { get; set; }
        public int NumeroExterior { get; set; }
        public int NumeroInterior { get; set; }
        public int Colonia { get; set; }
        public int Rfc { get; set; }
        public int Curp { get; set; }
        public int CodigoPostal { get; set; }

        //Datos Laborales
        public int Empresa { get; set; }
        public int FechaIngreso { get; set; }
        public int Puesto { get; set; }
        public int NumeroEmpleado { get; set; }

        //Archivos
        public int Selfie { get; set; }
        public int Ine { get; set; }
        public int Pasaporte { get; set; }
        public int FirmaDigital { get; set; }
        public int Contrato { get; set; }
        public int ComprobanteDomicilio { get; set; }
        public int ComprobanteIngresos { get; set; }

        //Cuenta
        public int SueldoDiario { get; set; }
        public int Periodicidad { get; set; }
        public int CapacidadDeudaMinima { get; set; }
        public int CapacidadDeudaMaxima { get; set; }
        public int DiaPago { get; set; }
        public int DiaPago2 { get; set; }
        public int Clabe { get; set; }
        public int Banco { get; set; }

        /// <summary>
        /// Email sits outside the commented groups.
        /// </summary>
        public int Email { get; set; }
    }
}
