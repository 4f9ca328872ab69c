/*
 * Personal, address, banking, employment and income data of one client, shaped for JSON with
 * Newtonsoft.Json. Most optional values are nullable, so absent data reads as null rather than 0,
 * while IdUser and IdCatPais are plain and default to 0. The address reaches its colonia only
 * through IdCatColonia.
 */
using System;
using Newtonsoft.Json;

namespace Belletor.App.Entities
{
    public class DatosCliente
    {
        public long IdUser { get; set; }

        public string Nombre { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        /// <summary>
        /// Held apart from Nombre and both apellidos; nothing here rebuilds it when those change.
        /// </summary>
        public string NombreCompleto { get; set; }
        public string Telefono { get; set; }
        public string Sexo { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        public int? IdCatEstadoCivil { get; set; }
        public string LugarNacimiento { get; set; }
        public string Calle { get; set; }
        public string NumeroExterior { get; set; }
        public string NumeroInterior { get; set; }
        /// <summary>
        /// Must carry the IdCatColonia of SelectedColonia for the picked colonia to reach the
        /// server; nothing in this class copies one into the other.
        /// </summary>
        public long? IdCatColonia { get; set; }
        public string Rfc { get; set; }
        public string Curp { get; set; }
        public string CodigoPostal { get; set; }
        public string Clabe { get; set; }
        public int? IdCatBanco { get; set; }
        public string Empresa { get; set; }
        public DateTime? FechaIngreso { get; set; }
        public string NumeroEmpleado { get; set; }
        public string Puesto { get; set; }
        public decimal? CapacidadDeudaMaxima { get; set; }
        public decimal? CapacidadDeudaMinima { get; set; }
        public int? DiaPago { get; set; }
        public int? DiaPago2 { get; set; }
        public int? IdCatPeriodicidad { get; set; }
        public decimal? SueldoDiario { get; set; }
        public int IdCatPais { get; set; }
        public string TelefonoSoporte { get; set; }
        /// <summary>
        /// The colonia picked on screen; kept out of the JSON, the server reads IdCatColonia.
        /// </summary>
        [JsonIgnore]
        public CatColonia SelectedColonia { get; set; }
    }
}
