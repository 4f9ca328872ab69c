/*
 * Fetches the ClienteConfiguracion for one user and holder from the "Configuracion" controller,
 * sending both ids as a query dictionary.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Belletor.App.Models.Cliente
{
    public class ConfiguracionModel
    {
        public async Task<RootObject<ClienteConfiguracion>> GetAsync(long idUser, long idHolder)
        {
            // Unlike the other models, the controller name here is a literal string and not a
            // constant, so renaming the controller means editing this line.
            var model = new ModelBase<ClienteConfiguracion>("Configuracion");
            var Query = new Dictionary<string, object>
            {
                { "idUser", idUser },
                {"idHolder",idHolder }
            };
            return await model.GetAsync(Query);
        }
    }
}
