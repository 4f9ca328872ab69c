namespace Belletor.App.Entities
{
    /// <summary>
    /// Credit request made by a promoter for a client, sent to the "CreditoTercerizado"
    /// controller; IdCredito is set only when an existing credit is edited.
    /// </summary>
    public class SolicitudCreditoTercerizado
    {
        public int IdHolder { get; set; }
        public long IdUser { get; set; }
        public long IdProductoFinanciero { get; set; }
        public decimal Monto { get; set; }
        public int Plazo { get; set; }
        public long IdCredito { get; set; }
    }
}
