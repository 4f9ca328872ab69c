/*
 * Per financial product, flags for whether CLABE and bank are required, each split into a base
 * flag and Cliente and Promotor variants.
 */
namespace Belletor.App.Entities
{
    public class DatosFinancierosRequeridos
    {
        public long IdProductoFinanciero { get; set; }
        public bool Clabe { get; set; }
        public bool ClabeCliente { get; set; }
        public bool ClabePromotor { get; set; }
        public bool Banco { get; set; }
        public bool BancoCliente { get; set; }
        public bool BancoPromotor { get; set; }
    }
}
