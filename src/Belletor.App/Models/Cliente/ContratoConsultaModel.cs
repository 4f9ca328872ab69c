/*
 * Asks the "ContratoConsulta" controller about one user and returns the reply as a string wrapped
 * in RootObject.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Cliente
{
    public class ContratoConsultaModel
    {
        //Nombre del controlador
        const string ApiController = "ContratoConsulta";

        //Metodo Get
        public async Task<RootObject<string>> GetAsyncContrato(long idUser)
        {
            // A new ModelBase is built on every call, so calls share no state.
            var model = new ModelBase<string>(ApiController);
            var Query = new Dictionary<string, object>
            {
                { "idUser", idUser }
            };
            return await model.GetAsync(Query);
        }
    }
}
