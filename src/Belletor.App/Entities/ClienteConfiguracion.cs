/*
 * Per-holder snapshot of what a client must supply and how far each check has gone: identity
 * fields, the Modalidad, five requirement blocks (personal, work, financial, documents, income)
 * and one int status per validation step. Newtonsoft.Json maps the status ints through explicit
 * camelCase keys. SolicitudCreditoTercerizado stays out of the JSON entirely.
 */
using Belletor.App.ViewModels.Enrolamiento;
using Newtonsoft.Json;

namespace Belletor.App.Entities
{
    public class ClienteConfiguracion
    {
                public long IdUser { get; set; }
        public long IdHolder { get; set; }
        public string Nombre { get; set; }
        public string Email { get; set; }

        public Modalidad Modalidad { get; set; }

        /// <summary>
        /// Each block holds, per field, a base flag plus Cliente and Promotor variants; the Holder
        /// suffix separates these from the Pf-suffixed blocks of CreditoClienteConfiguracion.
        /// </summary>
        public DatosPersonalesRequeridos DatosPersonalesRequeridosHolder { get; set; }
        public DatosLaboralesRequeridos DatosLaboralesRequeridosHolder { get; set; }
        public DatosFinancierosRequeridos DatosFinancierosRequeridosHolder { get; set; }
        public DocumentacionRequeridos DocumentacionRequeridaHolder { get; set; }
        public IngresosRequeridos IngresosRequeridosHolder { get; set; }

        public ClienteDatosValidados DatosValidados { get; set; }
        public UserDatosValidadosObservacione DatosValidadosObservaciones { get; set; }

        /// <summary>
        /// Explicit names pin the JSON keys, so renaming a C# property here does not change the
        /// wire format.
        /// </summary>
        [JsonProperty("validacionDatosPersonales")]
        public int ValidacionDatosPersonales { get; set; }

        [JsonProperty("validacionDatos")]
        public int ValidacionDatos { get; set; }

        [JsonProperty("validacionCorreoElectronico")]
        public int ValidacionCorreoElectronico { get; set; }

        [JsonProperty("validacionIne")]
        public int ValidacionIne { get; set; }

        [JsonProperty("validacionSelfie")]
        public int ValidacionSelfie { get; set; }

        [JsonProperty("validacionPasaporte")]
        public int ValidacionPasaporte { get; set; }

        [JsonProperty("validacionComprobanteDomicilio")]
        public int ValidacionComprobanteDomicilio { get; set; }

        [JsonProperty("validacionComprobanteIngresos")]
        public int ValidacionComprobanteIngresos { get; set; }

        [JsonProperty("validacionContrato")]
        public int ValidacionContrato { get; set; }

        [JsonProperty("validacionFirma")]
        public int ValidacionFirma { get; set; }

        /// <summary>
        /// Never read or written by the serializer, so after deserializing it stays null until code
        /// assigns it.
        /// </summary>
        [JsonIgnore]
        public SolicitudCreditoTercerizado SolicitudCreditoTercerizado { get; set; }
    }
}
