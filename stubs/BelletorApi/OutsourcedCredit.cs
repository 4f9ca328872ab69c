// Stand-in of the app's server: the promoter enrols an employee with an outsourced credit (RFC lookup, the credit's
// limits, the photographed credit application) and creates or changes the credit, which then waits in the pending list.
using System.Text.Json.Nodes;

namespace BelletorApi;

public partial class Seed
{
    /// <summary>The product of each holder (by id) that its promoters offer as the outsourced credit.</summary>
    public Dictionary<long, long> OutsourcedProducts { get; set; } = new();
}

public static partial class ApiServer
{
    /// <summary>The session as the client's own, when a promoter acts for a client of its holder (the product
    /// rules read the client from the session); any other session as it is.</summary>
    static Session? AsClient(ApiState state, HttpRequest req, Session? session, long idUser) =>
        session?.IdRole == 2 && ClientOf(state, req, idUser, session.Holder.Id) is { } client && client.User.Id != session.User.Id
            ? session with { User = client.User, IdRole = 1 } : session;

    /// <summary>The pages of a client's credit application, in their order, stored as documents "solicitudCredito{n}".</summary>
    static List<string> ApplicationPages(ApiState state, Membership membership) =>
        state.Documents.Where(d => d.Key.Item1 == membership && d.Key.Item2.StartsWith("solicitudCredito"))
            .OrderBy(d => int.Parse(d.Key.Item2["solicitudCredito".Length..])).Select(d => d.Value).ToList();

    static partial void MapOutsourcedCredit(WebApplication app, ApiState state)
    {
        // The product offered to this client as the outsourced credit, or null.
        Product? ProductFor(User user, Membership membership) =>
            state.Seed.OutsourcedProducts.TryGetValue(membership.IdHolder, out var id)
                ? state.Products.FirstOrDefault(p => p.Id == id && p.Users.Contains(user.Id)) : null;

        app.MapGet("BusquedaRfcCreditoTercerizado", (HttpRequest req, string? rfc) =>
        {
            lock (state.Gate)
            {
                var session = state.SessionOf(req);
                if (session?.IdRole != 2) return Results.Unauthorized();
                var key = (rfc ?? "").Trim();
                var employee = state.Seed.Employees.FirstOrDefault(e => string.Equals(e.Rfc, key, StringComparison.OrdinalIgnoreCase)
                                                                        && e.Membership.IdHolder == session.Holder.Id);
                if (employee == null) return Fail<JsonObject>($"No se encontró un empleado con el RFC {key}.");
                // CreditoClienteConfiguracion: the holder's requirements under their *Pf names.
                var conf = new JsonObject();
                foreach (var (name, value) in Configuration(state, employee.User, employee.Membership))
                    conf[name.Replace("RequeridosHolder", "RequeridosPf").Replace("RequeridaHolder", "RequeridaPf")] = value?.DeepClone();
                conf["modalidad"] = session.IdRole;
                return Ok(conf);
            }
        });

        // The credit's limits from the client's payroll data: what fits in one pay period, spread over the longest term.
        app.MapGet("SolicitudCreditoTercerizado", (HttpRequest req, string? id) =>
        {
            lock (state.Gate)
            {
                var client = Long(id) is long u ? ClientOf(state, req, u) : null;
                if (client == null) return Fail<object>("No se encontró el cliente.");
                var (user, membership) = client.Value;
                var p = ProductFor(user, membership);
                if (p == null) return Fail<object>("El cliente no tiene un crédito disponible.");
                return Ok(Limites(state, p, user.Id, membership));
            }
        });

        // Creates (POST) or changes (PUT, by IdCredito) the credit under the token's promoter, within the product's rules.
        async Task<IResult> SaveCredit(HttpRequest req)
        {
            var body = await BodyAsync(req);
            lock (state.Gate)
            {
                var session = state.SessionOf(req);
                var promoter = session?.IdRole != 2 ? null
                    : session.User.Holders.FirstOrDefault(m => m.IdHolder == session.Holder.Id && m.IdRole == 2);
                if (promoter == null) return Results.Unauthorized();
                var idUser = Long(Text(body, "idUser")) ?? 0;
                var client = ClientOf(state, req, idUser, session!.Holder.Id);
                if (client == null) return Fail<int>("No se encontró el cliente.");
                var (user, membership) = client.Value;
                var r = new Solicitud(session.Holder.Id, idUser, 1, decimal.TryParse(Text(body, "monto"), out var monto) ? monto : 0,
                    Long(Text(body, "idProductoFinanciero")) ?? 0, int.TryParse(Text(body, "plazo"), out var plazo) ? plazo : 0, default, null);
                if (ProductFor(user, membership)?.Id != r.IdProductoFinanciero) return Fail<int>("El producto financiero no está disponible.");
                var credit = req.Method == "PUT"
                    ? state.Seed.PromoterCredits.FirstOrDefault(c => c.IdCredito == Long(Text(body, "idCredito"))
                                                                       && c.IdUserHolderPromotor == promoter.Id && c.IdUserHolderCliente == membership.Id)
                    : new PromoterCredit();
                if (credit == null) return Fail<int>("No se encontró el crédito.");
                if (credit.IdEstatusCredito != 4) return Fail<int>("El crédito ya fue enviado a revisión.");
                if (req.Method == "POST" && ApplicationPages(state, membership).Count == 0)
                    return Fail<int>("Falta la solicitud de crédito firmada del cliente.");
                var rechazo = state.Rechazo(AsClient(state, req, session, idUser)!, r, out _, out _);
                if (rechazo != null) return Fail<int>(rechazo);
                credit.Monto = r.Monto;
                credit.Plazo = r.Plazo;
                credit.IdCatUnidadPlazo = (int)Math.Clamp(Dato(membership, "idCatPeriodicidad"), 1, 4);
                if (req.Method == "PUT") return Ok((int)credit.IdCredito);

                credit.IdCredito = state.Seed.PromoterCredits.Select(c => c.IdCredito).DefaultIfEmpty(1000).Max() + 1;
                credit.IdUserHolderPromotor = promoter.Id;
                credit.IdUserHolderCliente = membership.Id;
                credit.IdUserHolderProductoFinanciero = r.IdProductoFinanciero;
                credit.Fecha = DateTime.Now;
                credit.ValidacionSolicitudCredito = 3;
                state.Seed.PromoterCredits.Add(credit);
                state.Notify(session.User.Id, session.Holder.Id, "Crédito pendiente",
                    $"El crédito {credit.IdCredito} de {user.NombreCompleto} está pendiente de enviar a revisión.", "CreditoPendiente",
                    $"{{\"IdCredito\":{credit.IdCredito}}}");
                return Ok((int)credit.IdCredito);
            }
        }
        app.MapPost("CreditoTercerizado", SaveCredit);
        app.MapPut("CreditoTercerizado", SaveCredit);

        // The client's photographed credit application (id is the client's IdUser).
        app.MapGet("SolicitudCredito", (HttpRequest req, string? id) =>
        {
            lock (state.Gate)
            {
                var client = Long(id) is long u ? ClientOf(state, req, u) : null;
                if (client == null) return Fail<JsonObject>("No se encontró el cliente.");
                var pages = new JsonArray();
                foreach (var name in ApplicationPages(state, client.Value.Membership))
                    pages.Add(new JsonObject { ["pagina"] = FileUrl(req, name), ["imageBytes"] = Convert.ToBase64String(state.Files[name]), ["orden"] = pages.Count + 1 });
                return Ok(new JsonObject { ["idUser"] = client.Value.User.Id, ["idHolder"] = client.Value.Membership.IdHolder, ["paginas"] = pages });
            }
        });

        // POST and PUT send every page: they replace the stored ones, in their Orden.
        async Task<IResult> SaveApplication(HttpRequest req)
        {
            var body = await BodyAsync(req);
            lock (state.Gate)
            {
                var client = Long(Text(body, "idUser")) is long u ? ClientOf(state, req, u, Long(Text(body, "idHolder"))) : null;
                if (client == null) return Fail<int>("No se encontró el cliente.");
                var (user, membership) = client.Value;
                var pages = (Field(body, "paginas") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                    .OrderBy(p => Long(Text(p, "orden")) ?? 0).ToList();
                if (pages.Count == 0) return Fail<int>("Falta la solicitud de crédito firmada del cliente.");
                // A page that is no picture leaves the stored application as it was.
                var old = state.Documents.Where(d => d.Key.Item1 == membership && d.Key.Item2.StartsWith("solicitudCredito")).ToList();
                void Drop() { foreach (var key in state.Documents.Keys.Where(k => k.Item1 == membership && k.Item2.StartsWith("solicitudCredito")).ToList()) state.Documents.Remove(key); }
                Drop();
                for (var i = 0; i < pages.Count; i++)
                    if (!StoreDocument(state, user, membership, $"solicitudCredito{i + 1}", Text(pages[i], "imageBytes")))
                    {
                        Drop();
                        foreach (var (key, name) in old) state.Documents[key] = name;
                        return Fail<int>($"La página {i + 1} no es una imagen válida.");
                    }
                foreach (var credit in state.Seed.PromoterCredits.Where(c => c.IdUserHolderCliente == membership.Id && c.IdEstatusCredito == 4))
                    credit.ValidacionSolicitudCredito = 3;
                return Ok(pages.Count);
            }
        }
        app.MapPost("SolicitudCredito", SaveApplication);
        app.MapPut("SolicitudCredito", SaveApplication);
    }
}
