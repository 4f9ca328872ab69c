/*
 * Reads a single CreditoPromotor from the DetalleCredito endpoint, sending the credit id as
 * idCredito in the query string. Failures come back as a RootObject error.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Promotor
{
    public class DetalleCreditoModel
    {
        const string ApiController = "DetalleCredito";

        public async Task<RootObject<CreditoPromotor>> GetAsync(long idCredito)
        {
            var modelBase = new ModelBase<CreditoPromotor>(ApiController);

            var parameters = new Dictionary<string, object>{
                { "idCredito", idCredito },
            };

            return await modelBase.GetAsync(parameters);
        }
    }
}
