using Belletor.App.Entities;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    /// <summary>
    /// Sends a DatosCliente to the "ValidacionDatos" controller and receives a bool.
    /// </summary>
    public class ValidacionDatosModel
    {
        //Nombre del controlador
        const string ApiController = "ValidacionDatos";

        //Metodo Post
        public async Task<RootObject<bool>> PostAsync(DatosCliente datosCliente)
        {
            // The whole object is sent.
            var model = new ModelBase<bool>(ApiController);
            return await model.PostAsync(datosCliente);
        }

        //Metodo Put
        public async Task<RootObject<bool>> PutAsync(DatosCliente datosCliente)
        {
            var model = new ModelBase<bool>(ApiController);
            return await model.PutAsync(datosCliente);
        }
    }
}
