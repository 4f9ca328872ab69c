/*
 * Int ids 1–3 for assignment modes: Transferencia, PagoServicios and TiempoAire.
 */
namespace Belletor.App.Entities
{
    public class ModalidadAsignacion
    {
        public const int Transferencia = 1;
        public const int PagoServicios = 2;
        public const int TiempoAire = 3;
    }
}
