/*
 * Per-credit counterpart of ClienteConfiguracion: the same identity, Modalidad, requirement blocks
 * and validation ints, scoped to one credit with its amount and number of plazos. The requirement
 * blocks carry a Pf suffix instead of Holder, and two extra status ints cover the credit and its
 * application. Status ints serialize under explicit camelCase keys, and
 * SolicitudCreditoTercerizado is ignored by Newtonsoft.Json.
 */
using Belletor.App.ViewModels.Enrolamiento;
using Newtonsoft.Json;

namespace Belletor.App.Entities
{
    public class CreditoClienteConfiguracion
    {
                public long IdUser { get; set; }
        public long IdHolder { get; set; }

        /// <summary>
        /// Identifies the credit this configuration belongs to; Monto and Plazos are its amount and
        /// term count.
        /// </summary>
        public long IdCredito { get; set; }
        public decimal Monto { get; set; }
        public int Plazos { get; set; }

        public string Nombre { get; set; }
        public string Email { get; set; }

        public Modalidad Modalidad { get; set; }

        /// <summary>
        /// Same block types as in ClienteConfiguracion, but under Pf-suffixed property names, so
        /// their JSON keys differ between the two classes.
        /// </summary>
        public DatosPersonalesRequeridos DatosPersonalesRequeridosPf { get; set; }
        public DatosLaboralesRequeridos DatosLaboralesRequeridosPf { get; set; }
        public DatosFinancierosRequeridos DatosFinancierosRequeridosPf { get; set; }
        public DocumentacionRequeridos DocumentacionRequeridaPf { get; set; }
        public IngresosRequeridos IngresosRequeridosPf { get; set; }

        public ClienteDatosValidados DatosValidados { get; set; }
        public UserDatosValidadosObservacione DatosValidadosObservaciones { get; set; }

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
        /// Only this class has these two keys; ClienteConfiguracion stops at validacionFirma.
        /// </summary>
        [JsonProperty("validacionCredito")]
        public int ValidacionCredito { get; set; }

        [JsonProperty("validacionSolicitudCredito")]
        public int ValidacionSolicitudCredito { get; set; }

        /// <summary>
        /// Set in code only; the serializer never fills or emits it.
        /// </summary>
        [JsonIgnore]
        public SolicitudCreditoTercerizado SolicitudCreditoTercerizado { get; set; }
    }
}
