/*
 * Credit status ids 1–4 as int constants; CreditoPromotor labels only 1 to 3.
 */
namespace Belletor.App.Entities
{
    public class EstatusCredito
    {
        public const int EnProceso = 1;
        public const int Cancelado = 2;
        public const int Aceptado = 3;
        public const int Solicitado = 4;
    }
}
