/*
 * Sends an RFC as the only query parameter of a GET to the BusquedaRfcCreditoTercerizado endpoint
 * and returns the CreditoClienteConfiguracion result wrapped in RootObject.
 */
using Belletor.App.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class BusquedaRfcCreditoTercerizadoModel
    {
        const string ApiController = "BusquedaRfcCreditoTercerizado";

        public async Task<RootObject<CreditoClienteConfiguracion>> GetAsync(string rfc)
        {
            var modelBase = new ModelBase<CreditoClienteConfiguracion>(ApiController);

            var parameters = new Dictionary<string, object>
            {
                { "rfc", rfc }
            };

            // The RFC is placed into the URL as given, so rfc ABC yields
            // BusquedaRfcCreditoTercerizado?rfc=ABC. HTTP and network failures come back as
            // RootObject errors rather than exceptions.
            return await modelBase.GetAsync(parameters);
        }
    }
}
