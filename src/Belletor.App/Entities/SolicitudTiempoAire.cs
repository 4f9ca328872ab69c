namespace Belletor.App.Entities
{
    /// <summary>
    /// Airtime top-up sent to the "TiempoAire" controller; IdCompany is the carrier's catalogue id.
    /// </summary>
    public class SolicitudTiempoAire
    {
        public long IdHolder { get; set; }
        public decimal Monto { get; set; }
        public string IdCompany { get; set; }
        public int IdModalidadAsignacion { get; set; }
        public long IdProductoFinanciero { get; set; }
        public long IdUser { get; set; }
        public string Telefono { get; set; }
        public int Plazo { get; set; }
        public string Pin { get; set; }
    }
}
