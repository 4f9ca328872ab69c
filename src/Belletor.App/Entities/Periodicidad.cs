/*
 * Integer codes for pay periods, from SEMANAL = 1 through MENSUAL = 4.
 */
namespace Belletor.App.Entities
{
    public class Periodicidad
    {
        public const int SEMANAL = 1;
        public const int QUINCENAL = 2;
        public const int CATORCENAL = 3;
        public const int MENSUAL = 4;
    }
}
