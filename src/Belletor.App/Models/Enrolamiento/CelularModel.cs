/*
 * Sends a phone number for a user and holder to the Celular endpoint as a JSON body. PostAsync
 * sends the number alone, and PutAsync adds a code.
 */
using Belletor.App.Entities;
using System;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class CelularModel
    {
        const string ApiController = "Celular";

        public async Task<RootObject<string>> PostAsync(long idUser, long idHolder, string celular)
        {
            var modelBase = new ModelBase<string>(ApiController);

            var model = new
            {
                idHolder = idHolder,
                idUser = idUser,
                celular = celular
            };

            return await modelBase.PostAsync(model);
        }

        /// <summary>
        /// The codigo argument is sent under the JSON field codigoOtp. The anonymous type's
        /// property names become the field names, so renaming them changes the request the server
        /// receives.
        /// </summary>
        public async Task<RootObject<string>> PutAsync(long idUser, long idHolder, string celular, string codigo)
        {
            var modelBase = new ModelBase<string>(ApiController);

            var model = new
            {
                idHolder = idHolder,
                idUser = idUser,
                celular = celular,
                codigoOtp = codigo
            };

            return await modelBase.PutAsync(model);
        }

    }
}
