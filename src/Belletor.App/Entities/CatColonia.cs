/*
 * Flat catalog row for one colonia: its postal code plus the id and name of its municipio, ciudad,
 * estado and country, so one record can fill a whole address.
 */
namespace Belletor.App.Entities
{
    public class CatColonia
    {
        public long IdCatColonia { get; set; }
        public string Colonia { get; set; }
        public string CodigoPostal { get; set; }

        public long IdCatMunicipio { get; set; }
        public string Municipio { get; set; }
        public string Ciudad { get; set; }

        public long IdCatEstado { get; set; }
        public string Estado { get; set; }

        public int IdPais { get; set; }
        public string Pais { get; set; }

    }
}
