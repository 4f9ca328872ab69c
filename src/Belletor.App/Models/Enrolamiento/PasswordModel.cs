/*
 * Sets or changes a PIN through the "Pin" controller. The user id, holder id and pin are wrapped
 * in a typed ClientePin rather than an anonymous object, and the result is a bool.
 */
using Belletor.App.Entities;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class PasswordModel
    {
        //Nombre del controlador
        const string ApiController = "Pin";

        //Metodo Post
        public async Task<RootObject<bool>> PostAsync(long idUser, long idHolder, string pin)
        {
            var model = new ModelBase<bool>(ApiController);
            // The pin string is passed as given; a null or empty value is not checked here.
            var Query = new ClientePin
            {
                IdHolder = idHolder,
                IdUser = idUser,
                Pin=pin
            };
           
            return await model.PostAsync(Query);
        }


        //Metodo Put
        public async Task<RootObject<bool>> PutAsync(long idUser, long idHolder, string pin)
        {
            var model = new ModelBase<bool>(ApiController);

            // This builds the same ClientePin as PostAsync; only the ModelBase method differs.
            var Query = new ClientePin
            {
                IdHolder = idHolder,
                IdUser = idUser,
                Pin = pin
            };
            return await model.PutAsync(Query);
        }
    }
}
