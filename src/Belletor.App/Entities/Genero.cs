/*
 * Id and Nombre pair for one Genero option, with a string Id rather than a number.
 */
namespace Belletor.App.Entities
{
    public class Genero
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
    }
}
