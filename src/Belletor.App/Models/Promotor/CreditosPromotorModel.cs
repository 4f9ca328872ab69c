/*
 * Searches the CreditosPromotor endpoint for CreditoPromotor entries by text and a pendientes
 * flag, one page at a time.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Promotor
{
    public class CreditosPromotorModel
    {
        const string ApiController = "CreditosPromotor";

        public async Task<RootObject<List<CreditoPromotor>>> GetAsync(string busqueda, bool pendientes, int page = 1, int pageSize = 20)
        {
            var modelBase = new ModelBase<List<CreditoPromotor>>(ApiController);

            // The flag is written in bool's string form, so true gives pendientes=True in the
            // query.
            var parameters = new Dictionary<string, object>{
                { "busqueda", busqueda },
                { "pendientes", pendientes },
                { "page", page },
                { "pageSize", pageSize }
            };

            return await modelBase.GetAsync(parameters);
        }
    }
}
