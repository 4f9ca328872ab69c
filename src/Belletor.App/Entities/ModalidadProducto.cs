/*
 * Int ids 1–3 for product modes: AdelantoNomina, TradicionalAutomatizado, TradicionalManual.
 */
namespace Belletor.App.Entities
{
    public class ModalidadProducto
    {
        public const int AdelantoNomina = 1;
        public const int TradicionalAutomatizado = 2;
        public const int TradicionalManual = 3;
    }
}
