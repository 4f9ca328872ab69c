/*
 * Pairs a user and holder id with a PIN string.
 */
namespace Belletor.App.Entities
{
    public class ClientePin
    {
        public long IdUser { get; set; }
        public long IdHolder { get; set; }
        public string Pin { get; set; }
    }
}
