/*
 * Personal-data requirements of one financial product, keyed by IdProductoFinanciero. Each of
 * twenty fields, from name and phone through the address parts to RfcHomoclave and CURP, appears
 * as a triple: a base flag, then Cliente and Promotor variants. Most triples name a DatosCliente
 * field, but some are held elsewhere.
 */
namespace Belletor.App.Entities
{
    public class DatosPersonalesRequeridos
    {
        public long IdProductoFinanciero { get; set; }
        /// <summary>
        /// Base flag first, then Cliente, then Promotor; every later triple keeps this order.
        /// </summary>
        public bool Nombre { get; set; }
        public bool NombreCliente { get; set; }
        public bool NombrePromotor { get; set; }
        public bool Telefono { get; set; }
        public bool TelefonoCliente { get; set; }
        public bool TelefonoPromotor { get; set; }
        public bool Sexo { get; set; }
        public bool SexoCliente { get; set; }
        public bool SexoPromotor { get; set; }
        public bool FechaNacimiento { get; set; }
        public bool FechaNacimientoCliente { get; set; }
        public bool FechaNacimientoPromotor { get; set; }
        public bool ApellidoPaterno { get; set; }
        public bool ApellidoPaternoCliente { get; set; }
        public bool ApellidoPaternoPromotor { get; set; }
        public bool ApellidoMaterno { get; set; }
        public bool ApellidoMaternoCliente { get; set; }
        public bool ApellidoMaternoPromotor { get; set; }
        /// <summary>
        /// Email has no counterpart in DatosCliente; it sits on ClienteConfiguracion and
        /// CreditoClienteConfiguracion.
        /// </summary>
        public bool Email { get; set; }
        public bool EmailCliente { get; set; }
        public bool EmailPromotor { get; set; }
        public bool EstadoCivil { get; set; }
        public bool EstadoCivilCliente { get; set; }
        public bool EstadoCivilPromotor { get; set; }
        public bool LugarNacimiento { get; set; }
        public bool LugarNacimientoCliente { get; set; }
        public bool LugarNacimientoPromotor { get; set; }
        public bool Calle { get; set; }
        public bool CalleCliente { get; set; }
        public bool CallePromotor { get; set; }
        public bool NumeroExterior { get; set; }
        public bool NumeroExteriorCliente { get; set; }
        public bool NumeroExteriorPromotor { get; set; }
        public bool NumeroInterior { get; set; }
        public bool NumeroInteriorCliente { get; set; }
        public bool NumeroInteriorPromotor { get; set; }
        /// <summary>
        /// Colonia, DelegacionMunicipio, Ciudad, Estado and Pais match the parts of a CatColonia
        /// row (Colonia, Municipio, Ciudad, Estado, Pais), which DatosCliente reaches only through
        /// IdCatColonia.
        /// </summary>
        public bool Colonia { get; set; }
        public bool ColoniaCliente { get; set; }
        public bool ColoniaPromotor { get; set; }
        public bool DelegacionMunicipio { get; set; }
        public bool DelegacionMunicipioCliente { get; set; }
        public bool DelegacionMunicipioPromotor { get; set; }
        public bool Ciudad { get; set; }
        public bool CiudadCliente { get; set; }
        public bool CiudadPromotor { get; set; }
        public bool Estado { get; set; }
        public bool EstadoCliente { get; set; }
        public bool EstadoPromotor { get; set; }
        public bool CodigoPostal { get; set; }
        public bool CodigoPostalCliente { get; set; }
        public bool CodigoPostalPromotor { get; set; }
        public bool Pais { get; set; }
        public bool PaisCliente { get; set; }
        public bool PaisPromotor { get; set; }
        /// <summary>
        /// One triple covers RFC with homoclave; DatosCliente has only the single Rfc string for
        /// it.
        /// </summary>
        public bool RfcHomoclave { get; set; }
        public bool RfcHomoclaveCliente { get; set; }
        public bool RfcHomoclavePromotor { get; set; }
        public bool Curp { get; set; }
        public bool CurpCliente { get; set; }
        public bool CurpPromotor { get; set; }
    }
}
