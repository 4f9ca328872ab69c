/*
 * Posts a SolicitudTiempoAire as JSON to the TiempoAire endpoint and returns the server's integer
 * result inside RootObject.
 */
using Belletor.App.Entities;
using System.Threading.Tasks;

namespace Belletor.App.Models.ProductoFinanciero
{
    public class TiempoAireModel
    {
        const string ApiController = "TiempoAire";

        public async Task<RootObject<int>> PostAsync(SolicitudTiempoAire solicitud)
        {
            var modelBase = new ModelBase<int>(ApiController);

            return await modelBase.PostAsync(solicitud);
        }
    }
}
