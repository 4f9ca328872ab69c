/*
 * Sends front and back images to the "Ine" controller and reads the result back. PostAsync and
 * PutAsync build the same four-property payload. GetAsync returns a DocumentoCliente, unlike the
 * upload methods, which return a string.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class IneModel
    {
        //Nombre del controlador
        const string ApiController = "Ine";

        //Metodo Post
        public async Task<RootObject<string>> PostAsync(long idUser, long idHolder, byte[] imagen, byte[] imagenBack)
        {
            var model = new ModelBase<string>(ApiController);
            // The first image parameter is named imagen but is sent as imagenFront, next to
            // imagenBack. Swapping the two arguments swaps the sides in the payload.
            var Query = new
            {
                idHolder = idHolder,
                idUser = idUser,
                imagenFront = imagen,
                imagenBack = imagenBack
            };
            return await model.PostAsync(Query);
        }


        //Metodo Put
        public async Task<RootObject<string>> PutAsync(long idUser, long idHolder, byte[] imagen, byte[] imagenBack)
        {
            var model = new ModelBase<string>(ApiController);
            // This payload uses the same property names as the one in PostAsync, so a change to
            // one should be made to both.
            var Query = new
            {
                idHolder = idHolder,
                idUser = idUser,
                imagenFront = imagen,
                imagenBack=imagenBack
            };
            return await model.PutAsync(Query);
        }

        //Metodo Get
        public async Task<RootObject<DocumentoCliente>> GetAsync(long idUser, long idHolder)
        {
            var model = new ModelBase<DocumentoCliente>(ApiController);
            // Get takes no side flag; the two ids are the whole query.
            var Query = new Dictionary<string, object>
            {
                { "idUser", idUser },
                {"idHolder",idHolder }
            };
            return await model.GetAsync(Query);
        }
    }
}
