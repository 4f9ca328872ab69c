/*
 * Uploads, replaces and reads one side of an image through the "Pasaporte" controller. Each upload
 * sends a single image with a bool that marks the side, and GetAsync asks for one side by the same
 * flag. Front and back therefore need separate calls.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class PasaporteModel
    {//Nombre del controlador
        const string ApiController = "Pasaporte";

        //Metodo Post
        public async Task<RootObject<string>> PostAsync(long idUser, long idHolder, bool pasaporteFront, byte[] imagen)
        {
            var model = new ModelBase<string>(ApiController);
            // The pasaporteFront argument is sent under the property name ineFront. GetAsync uses
            // the same key, so the side flag keeps one name across all three calls.
            var Query = new
            {
                idHolder = idHolder,
                idUser = idUser,
                imagen = imagen,
                ineFront= pasaporteFront
            };
            return await model.PostAsync(Query);
        }


        //Metodo Put
        public async Task<RootObject<string>> PutAsync(long idUser, long idHolder, bool pasaporteFront, byte[] imagen)
        {
            var model = new ModelBase<string>(ApiController);
            // The arguments come in the order user, holder, flag, image, the same as in PostAsync.
            var Query = new
            {
                idHolder = idHolder,
                idUser = idUser,
                imagen = imagen,
                ineFront = pasaporteFront
            };
            return await model.PutAsync(Query);
        }

        //Metodo Get
        public async Task<RootObject<string>> GetAsync(long idUser, long idHolder, bool ineFront)
        {
            var model = new ModelBase<string>(ApiController);
            // The bool is sent as a query value under "ineFront", next to the two ids.
            var Query = new Dictionary<string, object>
            {
                { "idUser", idUser },
                {"idHolder",idHolder },
                {"ineFront",ineFront}
            };
            return await model.GetAsync(Query);
        }
    }
}
