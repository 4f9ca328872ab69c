/*
 * Reads one ProductoFinancieroCliente from the SolicitudCreditoTercerizado endpoint with a GET
 * whose only query parameter is the id.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.ProductoFinanciero
{
    public class SolicitudCreditoTercerizadoModel
    {
        const string ApiController = "SolicitudCreditoTercerizado";

        public async Task<RootObject<ProductoFinancieroCliente>> GetAsync(long id)
        {
            var modelBase = new ModelBase<ProductoFinancieroCliente>(ApiController);

            // The id becomes id=<number> in the URL, for example id=15.
            var parameters = new Dictionary<string, object>{
                { "id", id }
            };

            return await modelBase.GetAsync(parameters);
        }
    }
}
