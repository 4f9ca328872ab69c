/*
 * Carries a single credit id, IdCredito, as a parameter object.
 */
namespace Belletor.App.Entities
{
    public class ParametersCreditoPendiente
    {
        public long IdCredito { get; set; }
    }
}
