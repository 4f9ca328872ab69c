/*
 * Works against the Transferencia endpoint. A GET reads a ProductoFinancieroCliente by product id,
 * and a POST sends a SolicitudTransferencia.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.ProductoFinanciero
{
    public class TransferenciaModel
    {
        const string ApiController = "Transferencia";

        public async Task<RootObject<ProductoFinancieroCliente>> GetAsync(long idProductoFinanciero)
        {
            var modelBase = new ModelBase<ProductoFinancieroCliente>(ApiController);

            // The argument is sent under the key id, not idProductoFinanciero.
            var parameters = new Dictionary<string, object>{
                { "id", idProductoFinanciero },
            };

            return await modelBase.GetAsync(parameters);
        }

        /// <summary>
        /// The result type is object, so the response data is whatever Json.NET produces for
        /// untyped content.
        /// </summary>
        public async Task<RootObject<object>> PostAsync(SolicitudTransferencia solicitud)
        {
            var modelBase = new ModelBase<object>(ApiController);

            return await modelBase.PostAsync(solicitud, null);
        }
    }
}
