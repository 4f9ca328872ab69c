/*
 * Handles the "Firma" controller. GetAsyncFirma reads a string for a user and holder, while
 * PostAsync and PutAsync send image bytes together with a latitude, a longitude and an IP string.
 * The upload methods differ only in the ModelBase call they make, and each method builds its own
 * ModelBase.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class FirmaModel
    {
        //Nombre del controlador
        const string ApiController = "Firma";

        //Metodo Get
        public async Task<RootObject<string>> GetAsyncFirma(long IdUser, long IdHolder)
        {
            var model = new ModelBase<string>(ApiController);
            // The parameters here start with capitals, but the query keys are lowercase idUser and
            // idHolder, as in the other models.
            var Query = new Dictionary<string, object>
            {
                { "idUser", IdUser },
                {"idHolder",IdHolder }
            };
            return await model.GetAsync(Query);
        }


        //Metodo Post
        public async Task<RootObject<string>> PostAsync(long idUser, long idHolder, byte[] imagen,double latitude, double longitude,string ip)
        {
            var model = new ModelBase<string>(ApiController);
            // The latitude, longitude and IP are used exactly as the caller gives them, with no
            // range or format check. The IP goes under the capitalised property name IP, not ip.
            var Query = new
            {
                idHolder = idHolder,
                idUser = idUser,
                imagen = imagen,
                latitude = latitude,
                longitude = longitude,
                IP=ip
            };
            return await model.PostAsync(Query);
        }


        //Metodo Put
        public async Task<RootObject<string>> PutAsync(long idUser, long idHolder, byte[] imagen, double latitude, double longitude, string ip)
        {
            var model = new ModelBase<string>(ApiController);
            // This payload must stay the same as the one in PostAsync, since both methods send the
            // same six properties.
            var Query = new
            {
                idHolder = idHolder,
                idUser = idUser,
                imagen = imagen,
                latitude = latitude,
                longitude = longitude,
                IP = ip
            };
            return await model.PutAsync(Query);
        }

    }
}
