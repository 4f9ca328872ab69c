/*
 * Posts an email to the RecuperarPassword endpoint and returns the server's bool result.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models
{
    public class RecuperarPasswordModel
    {
        const string ApiController = "RecuperarPassword";

        public async Task<RootObject<bool>> PostAsync(string correo)
        {
            var modelBase = new ModelBase<bool>(ApiController);

            var parameters = new Dictionary<string, object>
            {
                { "correo", correo }
            };

            // The email goes in the query string, not the body; the body is the JSON literal null.
            return await modelBase.PostAsync(null, parameters);
        }
    }
}
