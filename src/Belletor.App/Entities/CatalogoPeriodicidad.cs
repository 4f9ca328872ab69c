using System.Collections.Generic;

namespace Belletor.App.Entities
{
    /// <summary>
    /// Pay periodicity read from Data/periodicidad.json, with the pay days it allows. DiasPago2 is
    /// null when the periodicity has no second pay day.
    /// </summary>
    public class CatalogoPeriodicidad
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        public List<int> DiasPago { get; set; }
        public List<int> DiasPago2 { get; set; }
    }
}
