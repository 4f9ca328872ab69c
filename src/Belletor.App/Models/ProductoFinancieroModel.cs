/*
 * Fetches the list of ProductoFinanciero entries from the ProductoFinanciero endpoint with a
 * parameterless GET.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models
{
    public class ProductoFinancieroModel
    {
        const string ApiController = "ProductoFinanciero";

        public async Task<RootObject<List<Entities.ProductoFinanciero>>> GetAsync()
        {
            var modelBase = new ModelBase<List<Entities.ProductoFinanciero>>(ApiController);

            // An empty dictionary makes ModelBase request the bare controller URL with no question
            // mark.
            var parameters = new Dictionary<string, object>{
            };

            return await modelBase.GetAsync(parameters);
        }
    }
}
