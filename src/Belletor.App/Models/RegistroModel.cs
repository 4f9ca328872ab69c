/*
 * Looks up a ClienteConfiguracion by RFC through a GET on the BusquedaRfc endpoint, with the
 * controller name given inline rather than through a constant.
 */
using Belletor.App.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models
{
    public class RegistroModel
    {
        public async Task<RootObject<ClienteConfiguracion>> GetBusquedaRfcRegistoAsync(string rfc)
        {
            var modelBase = new ModelBase<ClienteConfiguracion>("BusquedaRfc");

            var parameters = new Dictionary<string, object>
            {
                { "rfc", rfc }
            };

            return await modelBase.GetAsync(parameters);
        }
    }
}
