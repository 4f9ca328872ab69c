using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    /// <summary>
    /// Reads and writes the customer's personal details as a DatosCliente through the
    /// "RegistroDatosPersonales" controller.
    /// </summary>
    public class RegistroDatosPersonalesModel
    {//Nombre del controlador
        const string ApiController = "RegistroDatosPersonales";

        //Metodo Get
        public async Task<RootObject<DatosCliente>> GetAsyncHoler(long idUser, long idHolder)
        {
            // Get returns the full DatosCliente object.
            var model = new ModelBase<DatosCliente>(ApiController);
            // Lookup is by user and holder.
            var Query = new Dictionary<string, object>
            {
                { "idUser", idUser },
                {"idHolder",idHolder }
            };

            return await model.GetAsync(Query);

        }

        //Metodo Post
        public async Task<RootObject<bool>> PostAsync(DatosCliente datosCliente)
        {
            // Post and Put send the whole DatosCliente object and return only a bool.
            var model = new ModelBase<bool>(ApiController);
            return await model.PostAsync(datosCliente);
        }

        //Metodo Put
        public async Task<RootObject<bool>> PutAsync(DatosCliente datosCliente)
        {
            // Same payload as PostAsync.
            var model = new ModelBase<bool>(ApiController);
            return await model.PutAsync(datosCliente);
        }
    }
}
