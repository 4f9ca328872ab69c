using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Cliente
{
    /// <summary>
    /// Despite the name GetListAsync, this returns a single EstadoCuenta, not a list.
    /// </summary>
    public class EstadoCuentaModel
    {
        //Nombre del controlador
        const string ApiController = "EstadoCuenta";

        //Metodo Get
        public async Task<RootObject<EstadoCuenta>> GetListAsync(int id)
        {
            // The id is an int here, while most other ids are long.
            var model = new ModelBase<EstadoCuenta>(ApiController);

            // Sent under the key "id".
            var Query = new Dictionary<string, object>
            {
                { "id", id }
            };

            return await model.GetAsync(Query);

        }
    }
}
