/*
 * Links a promotor to one of its clients by user-holder and user ids, with the client's name, RFC,
 * email and phone, plus a Busqueda string.
 */
namespace Belletor.App.Entities
{
    public class ClientePromotor
    {
        public long IdUserHolderPromotor { get; set; }
        public long IdUserHolderCliente { get; set; }
        public long IdUserPromotor { get; set; }
        public long IdUserCliente { get; set; }
        public string Cliente { get; set; }
        public string RfcCliente { get; set; }
        public string EmailCliente { get; set; }
        public string TelefonoCliente { get; set; }
        public long IdHolder { get; set; }
        public string Busqueda { get; set; }
    }
}
