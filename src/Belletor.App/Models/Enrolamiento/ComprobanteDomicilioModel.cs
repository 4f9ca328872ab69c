/*
 * Sends, replaces and reads image bytes through the "ComprobanteDomicilio" controller. PostAsync
 * and PutAsync wrap the user id, holder id and image in an anonymous object and hand it to
 * ModelBase, while GetAsync sends only the two ids as a query dictionary. Each call builds its own
 * ModelBase, so the methods share no state.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class ComprobanteDomicilioModel
    {
        //Nombre del controlador
        const string ApiController = "ComprobanteDomicilio";

        //Metodo Post
        public async Task<RootObject<string>> PostAsync(long idUser, long idHolder, byte[] imagen)
        {
            var model = new ModelBase<string>(ApiController);
            // The anonymous object is passed as it is, so its property names are what ModelBase
            // receives, and renaming one changes the request.
            var Query = new
            {
                idHolder = idHolder,
                idUser = idUser,
                imagen = imagen
            };
            return await model.PostAsync(Query);
        }


        //Metodo Put
        public async Task<RootObject<string>> PutAsync(long idUser, long idHolder, byte[] imagen)
        {
            var model = new ModelBase<string>(ApiController);
            // This payload has the same shape as the one in PostAsync; only the ModelBase method
            // that is called differs.
            var Query = new
            {
                idHolder = idHolder,
                idUser = idUser,
                imagen = imagen
            };
            return await model.PutAsync(Query);
        }

        //Metodo Get
        public async Task<RootObject<string>> GetAsync(long idUser, long idHolder)
        {
            var model = new ModelBase<string>(ApiController);
            // Get sends only the ids, never image bytes, and returns the reply as a string.
            var Query = new Dictionary<string, object>
            {
                { "idUser", idUser },
                {"idHolder",idHolder }
            };
            return await model.GetAsync(Query);
        }
    }
}
