/*
 * Fetches a page of ComisionPromotor entries from the ComisionesPromotor endpoint, passing an
 * integer filtro.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Promotor
{
    public class ComisionesPromotorModel
    {
        const string ApiController = "ComisionesPromotor";

        public async Task<RootObject<List<ComisionPromotor>>> GetAsync(int filtro, int page, int pageSize)
        {
            var modelBase = new ModelBase<List<ComisionPromotor>>(ApiController);

            // Unlike the other promoter lists, there are no paging defaults, so callers pass page
            // and pageSize, for example filtro=1&page=1&pageSize=20.
            var parameters = new Dictionary<string, object>{
                { "filtro", filtro },
                { "page", page },
                { "pageSize", pageSize }
            };

            return await modelBase.GetAsync(parameters);
        }
    }
}
