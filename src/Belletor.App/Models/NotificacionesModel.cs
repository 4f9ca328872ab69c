/*
 * Fetches notifications from the Notificacion endpoint through ModelBase GET calls, either as a
 * page of the list or as a single item by id.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models
{
    public class NotificacionesModel
    {
        const string ApiController = "Notificacion";

        /// <summary>
        /// Paging defaults to page 0, while the promoter lists default to page 1. With the
        /// defaults, the query is page=0&amp;pageSize=20.
        /// </summary>
        public async Task<RootObject<List<Notificaciones>>> GetListAsync(int page = 0, int pageSize = 20)
        {
            var modelBase = new ModelBase<List<Notificaciones>>(ApiController);

            var parameters = new Dictionary<string, object>
            {
                { "page", page },
                { "pageSize", pageSize }
            };

            return await modelBase.GetAsync(parameters);
        }

        public async Task<RootObject<Notificaciones>> GetAsync(long id)
        {
            var modelBase = new ModelBase<Notificaciones>(ApiController);

            var parameters = new Dictionary<string, object>
            {
                { "id", id }
            };

            return await modelBase.GetAsync(parameters);
        }
    }
}
