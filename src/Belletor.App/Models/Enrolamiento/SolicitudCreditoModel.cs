/*
 * Reads a ClienteSolicitudCredito by id and sends lists of PaginaSolicitudCredito through the
 * "SolicitudCredito" controller. The upload methods return an int, and each call uses a new
 * ModelBase.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class SolicitudCreditoModel
    {
        //Nombre del controlador
        const string ApiController = "SolicitudCredito";

        /// <summary>
        /// The lookup uses a single id; the query holds only the entry "id".
        /// </summary>
        public async Task<RootObject<ClienteSolicitudCredito>> GetAsync(long id)
        {
            var model = new ModelBase<ClienteSolicitudCredito>(ApiController);

            var Query = new Dictionary<string, object>
            {
                {"id",id }
            };

            return await model.GetAsync(Query);

        }

        //Metodo Post
        public async Task<RootObject<int>> PostAsync(long idUser,long idHolder,List<PaginaSolicitudCredito>paginas)
        {
            var model = new ModelBase<int>(ApiController);
            // Projection initialisers take the property names from the variables, so the payload
            // has idUser, idHolder and paginas. Renaming a parameter renames the property.
            var Query = new
            {
                idUser,
                idHolder,
                paginas
            };
            return await model.PostAsync(Query);
        }

        //Metodo Put
        public async Task<RootObject<int>> PutAsync(long idUser, long idHolder, List<PaginaSolicitudCredito> paginas)
        {
            var model = new ModelBase<int>(ApiController);
            // The payload is the same as in PostAsync. The list is handed over whole, so an empty
            // or null list reaches ModelBase unchanged.
            var Query = new
            {
                idUser,
                idHolder,
                paginas
            };
            return await model.PutAsync(Query);
        }
    }
}
