/*
 * Sends, replaces and reads image bytes for one user and holder through the "Selfie" controller.
 * The upload methods send the same three-property anonymous object, and Get sends only the ids.
 * Each call builds its own ModelBase.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class SelfieModel
    {
        //Nombre del controlador
        const string ApiController = "Selfie";

        //Metodo Post
        public async Task<RootObject<string>> PostAsync(long idUser, long idHolder, byte[] imagen)
        {
            var model = new ModelBase<string>(ApiController);
            // The image bytes go into the object without a size or null check.
            var Query = new
            {
                idHolder = idHolder,
                idUser = idUser,
                imagen = imagen
            };
            return await model.PostAsync(Query);
        }


        //Metodo Put
        public async Task<RootObject<string>> PutAysnc(long idUser, long idHolder, byte[] imagen)
        {
            // The method containing this line is named PutAysnc, so callers must use that exact
            // spelling.
            var model = new ModelBase<string>(ApiController);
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
            // Both ids are needed, and the reply comes back as a string.
            var Query = new Dictionary<string, object>
            {
                { "idUser", idUser },
                {"idHolder",idHolder }
            };
            return await model.GetAsync(Query);
        }
    }
}
