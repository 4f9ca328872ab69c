using System;

namespace Belletor.App.Entities
{
    /// <summary>
    /// The log-in answer: the token and the data of the user and of its holder.
    /// </summary>
    public class TokenResult
    {
        public string AccessToken { get; set; }
        public DateTime Expires { get; set; }
        public long IdUser { get; set; }
        public long IdHolder { get; set; }
        public string NombreCompleto { get; set; }
        public string Empresa { get; set; }
        public string Correo { get; set; }
        public string Banco { get; set; }
        public string Cuenta { get; set; }
        public string ProfilePicture { get; set; }
        public string HolderLogo { get; set; }
        public string ColorPrimario { get; set; }
        public string ColorSecundario { get; set; }
    }
}
