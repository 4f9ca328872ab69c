namespace Belletor.App.Entities
{
    /// <summary>
    /// Service payment sent to the "PagoServicio" controller: the service, its payment reference
    /// and the amount, confirmed with the PIN.
    /// </summary>
    public class SolicitudPagoServicio
    {
        public long IdHolder { get; set; }
        public long IdUser { get; set; }
        public int IdModalidadAsignacion { get; set; }
        public string Servicio { get; set; }
        public string Referencia { get; set; }
        public decimal Monto { get; set; }
        public string Pin { get; set; }
    }
}
