/*
 * Reads from and posts to the CreditoCliente endpoint for one credit id. GetAsync returns its
 * CreditoClienteConfiguracion, and PostAsync returns an integer.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Promotor
{
    public class ClienteCreditoModel
    {
        const string ApiController = "CreditoCliente";

        public async Task<RootObject<CreditoClienteConfiguracion>> GetAsync(long idCredito)
        {
            var modelBase = new ModelBase<CreditoClienteConfiguracion>(ApiController);

            var parameters = new Dictionary<string, object>{
                { "idCredito", idCredito },
            };

            return await modelBase.GetAsync(parameters);
        }

        public async Task<RootObject<int>> PostAsync(long idCredito)
        {
            var modelBase = new ModelBase<int>(ApiController);

            var parameters = new Dictionary<string, object>{
                { "idCredito", idCredito },
            };

            // The body is the JSON literal null, and idCredito travels only in the query string,
            // as in CreditoCliente?idCredito=7.
            return await modelBase.PostAsync(null, parameters);
        }
    }
}
