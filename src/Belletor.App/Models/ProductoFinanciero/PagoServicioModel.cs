/*
 * Posts a SolicitudPagoServicio as JSON to the PagoServicio endpoint and returns a bool result
 * wrapped in RootObject, with failures carried as errors.
 */
using Belletor.App.Entities;
using System.Threading.Tasks;

namespace Belletor.App.Models.ProductoFinanciero
{
    public class PagoServicioModel
    {
        const string ApiController = "PagoServicio";

        public async Task<RootObject<bool>> PostAsync(SolicitudPagoServicio solicitud)
        {
            var modelBase = new ModelBase<bool>(ApiController);

            return await modelBase.PostAsync(solicitud);
        }
    }
}
