/*
 * Uploads, replaces and reads image bytes for one user and holder through the
 * "ComprobanteIngresos" controller. Post and Put send the same three-property anonymous object,
 * and Get sends the ids as a query dictionary. Each call creates its own ModelBase.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class ComprobanteIngresosModel
    {//Nombre del controlador
        const string ApiController = "ComprobanteIngresos";

        //Metodo Post
        public async Task<RootObject<string>> PostAsync(long idUser, long idHolder, byte[] imagen)
        {
            var model = new ModelBase<string>(ApiController);
            // A null or empty imagen is not checked here; it goes into the object unchanged.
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
            // The properties must keep the same names as in PostAsync, because both methods hand
            // the same payload shape to ModelBase.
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
            // The query keys are lowercase even though the object properties are in the same
            // order, and every method passes the ids unchanged.
            var Query = new Dictionary<string, object>
            {
                { "idUser", idUser },
                {"idHolder",idHolder }
            };
            return await model.GetAsync(Query);
        }
    }
}
