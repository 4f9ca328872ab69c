/*
 * Names a page by the shared string constant CreditoPendiente.
 */
namespace Belletor.App.Entities
{
    public class PagesToOpen
    {
        public const string CreditoPendiente = "CreditoPendiente";
    }
}
