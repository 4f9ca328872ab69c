/*
 * Fetches the UserHolder entries for an email from the UserHolders endpoint, sending the email as
 * the only query parameter.
 */
using Belletor.App.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belletor.App.Models
{
    public class UserHolderModel
    {
        const string ApiController = "UserHolders";

        public async Task<RootObject<List<UserHolder>>> GetAsync(string email)
        {
            var modelBase = new ModelBase<List<UserHolder>>(ApiController);

            // The email is placed into the URL as given, for example UserHolders?email=a@b.
            var parameters = new Dictionary<string, object>
            {
                { "email", email }
            };

            return await modelBase.GetAsync(parameters);
        }
    }
}
