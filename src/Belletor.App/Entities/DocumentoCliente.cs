/*
 * Front and back of one client document, as two strings.
 */
namespace Belletor.App.Entities
{
    public class DocumentoCliente
    {
        public string Front { get; set; }
        public string Back { get; set; }
    }
}
