/*
 * Validation status ids 0–5, from Desconocido through Validado and Incorrecto; 0 matches the
 * default of an unset int.
 */
namespace Belletor.App.Entities
{
    public class EstatusValidacion
    {
        public const int Desconocido = 0;
        public const int Requerido = 1;
        public const int NoRequerido = 2;
        public const int EnProcesoValidacion = 3;
        public const int Validado = 4;
        public const int Incorrecto = 5;
    }
}
