/*
 * Calls the "Correo" controller for one user and holder. PostAsync sends an address and gets back
 * a bool, while PutAsync sends only the two ids and gets back a string.
 */
using Belletor.App.Entities;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class CorreoModel
    {
        //Nombre del controlador
        const string ApiController = "Correo";

        //Metodo Post
        public async Task<RootObject<bool>> PostAsync(long idUser, long idHolder, string correo)
        {
            var model = new ModelBase<bool>(ApiController);
            // The correo parameter goes out under the property name email.
            var Query = new
            {
                idHolder= idHolder,
                idUser= idUser,
                email = correo
            };
            return await model.PostAsync(Query);
        }


        //Metodo Put
        public async Task<RootObject<string>> PutAsync(long idUser, long idHolder)
        {
            var model = new ModelBase<string>(ApiController);
            // No address is sent here; only the two ids reach ModelBase.
            var Query = new
            {
                idHolder = idHolder,
                idUser = idUser
            };
            return await model.PutAsync(Query);
        }

    }
}
