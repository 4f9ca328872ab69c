/*
 * Fetches one page of Movimiento records from the "Movimientos" controller. The caller picks the
 * page and page size, and no user or holder id is sent.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Cliente
{
    
    public class MovimientosModel
    {
        //Nombre del controlador
        const string ApiController = "Movimientos";

        //Metodo Get
        public async Task<RootObject<List<Movimiento>>> GetListAsync(int page = 0, int pageSize = 20)
        {
            var model = new ModelBase<List<Movimiento>>(ApiController);

            // With the defaults the query is page=0 and pageSize=20. Other values, including zero
            // or negative ones, are passed on unchecked.
            var Query = new Dictionary<string, object>
            {
                { "page", page },
                {"pageSize", pageSize }
            };

            return await model.GetAsync(Query);

        }
    }
}
