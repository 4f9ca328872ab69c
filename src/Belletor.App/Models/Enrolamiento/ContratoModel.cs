/*
 * Fetches a string from the "Contrato" controller for one holder and user, with a type selector
 * that defaults to 1.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class ContratoModel
    {
        //Nombre del controlador
        const string ApiController = "Contrato";

        //Metodo Get
        public async Task<RootObject<string>> GetAsyncHolder(long idHolder, long idUser, int Type = 1)
        {
            var model = new ModelBase<string>(ApiController);
            // The holder id comes first in the parameter list, unlike in most of these models.
            // Type goes out under the lowercase key "type".
            var Query = new Dictionary<string, object>
            {
                { "idHolder", idHolder },
                {"type", Type  },
                {"idUser", idUser }
            };
            
            return await model.GetAsync(Query);

        }
    }
}
