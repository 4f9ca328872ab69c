/*
 * Movement status ids 1–4; ComisionPromotor treats only Aceptado (3) as completed.
 */
namespace Belletor.App.Entities
{
    public class EstatusMovimiento
    {
        public const int EnProceso = 1;
        public const int Cancelado = 2;
        public const int Aceptado = 3;
        public const int Liquidado = 4;
    }
}
