/*
 * Searches the ClientesPromotor endpoint for ClientePromotor entries that match a search text, one
 * page at a time.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Promotor
{
    public class ClientesPromotorModel
    {
        const string ApiController = "ClientesPromotor";

        public async Task<RootObject<List<ClientePromotor>>> GetAsync(string busqueda, int page = 1, int pageSize = 20)
        {
            var modelBase = new ModelBase<List<ClientePromotor>>(ApiController);

            // The search text is placed into the query as given. With the defaults, a search for
            // abc sends busqueda=abc&page=1&pageSize=20.
            var parameters = new Dictionary<string, object>{
                { "busqueda", busqueda },
                { "page", page },
                { "pageSize", pageSize }
            };

            return await modelBase.GetAsync(parameters);
        }
    }
}
