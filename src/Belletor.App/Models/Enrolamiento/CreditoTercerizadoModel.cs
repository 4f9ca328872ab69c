/*
 * Creates or updates a SolicitudCreditoTercerizado through the "CreditoTercerizado" controller,
 * passing the caller's object straight to ModelBase and returning an int.
 */
using Belletor.App.Entities;
using System.Threading.Tasks;

namespace Belletor.App.Models.Enrolamiento
{
    public class CreditoTercerizadoModel
    {
        //Nombre del controlador
        const string ApiController = "CreditoTercerizado";

        //Metodo Post
        public async Task<RootObject<int>> PostAsync(SolicitudCreditoTercerizado solicitud)
        {
            var model = new ModelBase<int>(ApiController);
            // No fields are copied or checked here, so whatever the caller set on solicitud is
            // exactly what ModelBase gets.
            return await model.PostAsync(solicitud);
        }


        //Metodo Put
        public async Task<RootObject<int>> PutAsync(SolicitudCreditoTercerizado solicitud)
        {
            var model = new ModelBase<int>(ApiController);
            return await model.PutAsync(solicitud);
        }
    }
}
