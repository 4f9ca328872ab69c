/*
 * Credit application of one user and holder, carried as a list of PaginaSolicitudCredito pages.
 */
using System.Collections.Generic;

namespace Belletor.App.Entities
{
    public class ClienteSolicitudCredito
    {
        public long IdUser { get; set; }
        public long IdHolder { get; set; }
        public List<PaginaSolicitudCredito> Paginas { get; set; }
    }
}
