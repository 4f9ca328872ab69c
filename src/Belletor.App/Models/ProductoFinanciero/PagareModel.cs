/*
 * Posts a SolicitudComision to the Pagare endpoint and returns the server's string result.
 * Failures are reported through the RootObject error fields.
 */
using Belletor.App.Entities;
using System.Threading.Tasks;

namespace Belletor.App.Models.ProductoFinanciero
{
    public class PagareModel
    {
        const string ApiController = "Pagare";

        public async Task<RootObject<string>> PostAsync(SolicitudComision solicitud)
        {
            var modelBase = new ModelBase<string>(ApiController);

            return await modelBase.PostAsync(solicitud);
        }
    }
}
