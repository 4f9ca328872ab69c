/*
 * Posts a SolicitudComision as JSON to the Comision endpoint and returns the server's
 * ResumenSolicitud. If the call fails, ModelBase returns an error result instead.
 */
using Belletor.App.Entities;
using System.Threading.Tasks;

namespace Belletor.App.Models.ProductoFinanciero
{
    public class ComisionModel
    {
        const string ApiController = "Comision";

        public async Task<RootObject<ResumenSolicitud>> PostAsync(SolicitudComision solicitud)
        {
            var modelBase = new ModelBase<ResumenSolicitud>(ApiController);

            return await modelBase.PostAsync(solicitud);
        }
    }
}
