/*
 * Retrieves one EstadoCuenta from the "EstadoCuenta" controller, sending the id as the only query
 * entry.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Cliente
{
    public class EstadoCuentaModel
    {
        //Nombre del controlador
        const string ApiController = "EstadoCuenta";

        //Metodo Get
        public async Task<RootObject<EstadoCuenta>> GetAsync(int id)
        {
            var model = new ModelBase<EstadoCuenta>(ApiController);

            // The id here is an int, not a long, and it goes under the key "id" rather than idUser
            // or idHolder.
            var Query = new Dictionary<string, object>
            {
                { "id", id }
            };

            return await model.GetAsync(Query);

        }
    }
}
