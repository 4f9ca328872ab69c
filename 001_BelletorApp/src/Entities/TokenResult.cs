using System;

namespace Belletor.App.Entities
{
    /// <summary>
    /// Respuesta del inicio de sesión: el token y los datos del usuario y de su holder.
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
