/*
 * Asks the ValidacionProductoFinanciero endpoint, through a GET, for a string result for a product
 * id and an idModalidadAsignacion.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.ProductoFinanciero
{
    public class ValidacionProductoFinancieroModel
    {
        const string ApiController = "ValidacionProductoFinanciero";

        public async Task<RootObject<string>> GetAsync(long id, int idModalidadAsignacion)
        {
            var modelBase = new ModelBase<string>(ApiController);

            // Both values go into the query string, for example id=3&idModalidadAsignacion=2.
            var parameters = new Dictionary<string, object>{
                { "id", id },
                { "idModalidadAsignacion", idModalidadAsignacion }
            };

            return await modelBase.GetAsync(parameters);
        }
    }
}
