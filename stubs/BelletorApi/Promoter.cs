// Stand-in of the app's server: the promoter's credits (pending and history), a credit's client process and
// its sending to review, a credit's detail and the promoter's commissions.
using System.Text.Json.Nodes;

namespace BelletorApi;

/// <summary>A credit that a client asked for through a promoter (both are UserHolder ids, i.e. Membership.Id).</summary>
public class PromoterCredit
{
    public long IdCredito { get; set; }
    public long IdUserHolderPromotor { get; set; }
    public long IdUserHolderCliente { get; set; }
    public long IdUserHolderProductoFinanciero { get; set; }
    public DateTime Fecha { get; set; }
    /// <summary>1 En proceso (in review), 2 Cancelado, 3 Aceptado, 4 Solicitado (pending with the promoter).</summary>
    public int IdEstatusCredito { get; set; } = 4;
    public decimal Monto { get; set; }
    public int Plazo { get; set; }
    /// <summary>1 semanas, 2 quincenas, 3 catorcenas, 4 mensualidades.</summary>
    public int IdCatUnidadPlazo { get; set; } = 2;
    public int ValidacionCredito { get; set; } = 3;
    public int ValidacionSolicitudCredito { get; set; } = 1;
}

/// <summary>A commission owed to a promoter. IdCatEstatusMovimiento: 1 En proceso, 2 Cancelado, 3 Aceptado, 4 Liquidado.</summary>
public class PromoterCommission
{
    public long IdTransaccion { get; set; }
    public long? IdCredito { get; set; }
    public long IdUserHolderPromotor { get; set; }
    public decimal Monto { get; set; }
    public DateTime Fecha { get; set; }
    public string Concepto { get; set; } = "";
    public int IdCatEstatusMovimiento { get; set; } = 1;
    public string Descripcion { get; set; } = "";
}

public partial class Seed
{
    /// <summary>The promoter's clients: users with one client membership each (datos.rfc, configuracion).</summary>
    public List<User> PromoterClients { get; set; } = new();
    public List<PromoterCredit> PromoterCredits { get; set; } = new();
    public List<PromoterCommission> PromoterCommissions { get; set; } = new();
}

public static partial class ApiServer
{
    static readonly string[] EstatusComision = { "", "En Proceso", "Cancelado", "Aceptado", "Liquidado" };
    static readonly string[] UnidadPlazo = { "", "Semanas", "Quincenas", "Catorcenas", "Mensualidades" };

    static partial void MapPromoter(WebApplication app, ApiState state)
    {
        // The clients are users like any other, so the enrolment endpoints find them by id.
        foreach (var client in state.Seed.PromoterClients)
            if (state.Users.All(u => u.Id != client.Id)) state.Users.Add(client);

        // The session's promoter membership, or null when the token is not a promoter's.
        Membership? Promoter(Session? session) => session?.IdRole != 2 ? null
            : session.User.Holders.FirstOrDefault(m => m.IdHolder == session.Holder.Id && m.IdRole == 2);

        // The credit's client (a user, or an employee a promoter enrolled) and their client membership (empty ones when the seed names none).
        (User user, Membership membership) ClientOf(PromoterCredit credit) =>
            state.Users.Concat(state.Seed.Employees.Select(e => e.User)).SelectMany(u => u.Holders.Select(m => (u, m))).FirstOrDefault(x => x.m.Id == credit.IdUserHolderCliente) is var c
            && c.u != null ? c : (new User(), new Membership());

        string Rfc(Membership m) => m.Datos?["rfc"]?.GetValue<string>() ?? "";

        // What the search looks in: the client's name, RFC and the credit number.
        string SearchText(PromoterCredit c) => $"{ClientOf(c).user.NombreCompleto} {Rfc(ClientOf(c).membership)} {c.IdCredito}";

        object Row(HttpRequest req, PromoterCredit c)
        {
            var (user, membership) = ClientOf(c);
            return new
            {
                c.IdCredito, c.IdUserHolderPromotor, c.IdUserHolderCliente, c.IdUserHolderProductoFinanciero,
                Cliente = user.NombreCompleto, c.Fecha, Busqueda = SearchText(c),
                c.IdEstatusCredito, FotoCliente = FileUrl(req, user.Foto), c.Monto, c.Plazo, c.IdCatUnidadPlazo,
                UnidadPlazo = UnidadPlazo.ElementAtOrDefault(c.IdCatUnidadPlazo) ?? "", Rfc = Rfc(membership), user.Email,
            };
        }

        // The credit of this promoter with that id, or null.
        PromoterCredit? CreditOf(Membership promoter, string? idCredito) =>
            long.TryParse(idCredito, out var id)
                ? state.Seed.PromoterCredits.FirstOrDefault(c => c.IdCredito == id && c.IdUserHolderPromotor == promoter.Id)
                : null;

        // The credit's client process: the holder's requirements (as *Pf), the client's enrolment state and the credit's.
        JsonObject Proceso(Session session, PromoterCredit credit)
        {
            var (user, membership) = ClientOf(credit);
            var conf = new JsonObject();
            foreach (var (key, value) in state.FindHolder(membership.IdHolder)?.Requeridos ?? new JsonObject())
                conf[key.Replace("RequeridosHolder", "RequeridosPf").Replace("RequeridaHolder", "RequeridaPf")] = value?.DeepClone();
            foreach (var (key, value) in membership.Configuracion ?? new JsonObject()) conf[key] = value?.DeepClone();
            conf["idUser"] = user.Id;
            conf["idHolder"] = membership.IdHolder;
            conf["idCredito"] = credit.IdCredito;
            conf["monto"] = credit.Monto;
            conf["plazos"] = credit.Plazo;
            conf["nombre"] = user.NombreCompleto;
            conf["email"] = user.Email;
            conf["modalidad"] = session.IdRole;
            conf["validacionCredito"] = credit.ValidacionCredito;
            conf["validacionSolicitudCredito"] = credit.ValidacionSolicitudCredito;
            return conf;
        }

        app.MapGet("CreditosPromotor", (HttpRequest req, string? busqueda, string? pendientes, int? page, int? pageSize) =>
        {
            lock (state.Gate)
            {
                var promoter = Promoter(state.SessionOf(req));
                if (promoter == null) return Results.Unauthorized();
                var pending = string.Equals(pendientes, "true", StringComparison.OrdinalIgnoreCase);
                var words = (busqueda ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var rows = state.Seed.PromoterCredits
                    .Where(c => c.IdUserHolderPromotor == promoter.Id && (c.IdEstatusCredito == 4) == pending)
                    .Where(c => words.All(w => SearchText(c).Contains(w, StringComparison.CurrentCultureIgnoreCase)))
                    .OrderByDescending(c => c.Fecha).ThenByDescending(c => c.IdCredito)
                    .Select(c => Row(req, c))
                    .ToList();
                var (items, totalPages) = PageOf(rows, page, pageSize);
                return Ok(items, totalPages);
            }
        });

        app.MapGet("DetalleCredito", (HttpRequest req, string? idCredito) =>
        {
            lock (state.Gate)
            {
                var promoter = Promoter(state.SessionOf(req));
                if (promoter == null) return Results.Unauthorized();
                var credit = CreditOf(promoter, idCredito);
                return credit == null ? Fail<object>("No se encontró el crédito.") : Ok(Row(req, credit));
            }
        });

        app.MapGet("CreditoCliente", (HttpRequest req, string? idCredito) =>
        {
            lock (state.Gate)
            {
                var session = state.SessionOf(req);
                var promoter = Promoter(session);
                if (promoter == null) return Results.Unauthorized();
                var credit = CreditOf(promoter, idCredito);
                return credit == null ? Fail<JsonObject>("No se encontró el crédito.") : Ok(Proceso(session!, credit));
            }
        });

        app.MapPost("CreditoCliente", (HttpRequest req, string? idCredito) =>
        {
            lock (state.Gate)
            {
                var session = state.SessionOf(req);
                var promoter = Promoter(session);
                if (promoter == null) return Results.Unauthorized();
                var credit = CreditOf(promoter, idCredito);
                if (credit == null) return Fail<int>("No se encontró el crédito.");
                if (credit.IdEstatusCredito != 4) return Fail<int>("El crédito ya fue enviado a revisión.");
                // A step still required (1) or rejected (5) keeps the credit with the promoter.
                var missing = Proceso(session!, credit)
                    .Where(p => p.Key.StartsWith("validacion") && p.Value?.GetValueKind() == System.Text.Json.JsonValueKind.Number
                                && p.Value.GetValue<int>() is 1 or 5)
                    .Select(p => p.Key["validacion".Length..]).ToList();
                if (missing.Count > 0) return Fail<int>($"Faltan pasos por completar: {string.Join(", ", missing)}.");
                credit.IdEstatusCredito = 1;
                var client = ClientOf(credit).user.NombreCompleto;
                state.Notify(session!.User.Id, session.Holder.Id, "Crédito enviado a revisión",
                    $"El crédito {credit.IdCredito} de {client} se envió a revisión.", "CreditoPendiente",
                    $"{{\"IdCredito\":{credit.IdCredito}}}");
                return Ok(credit.IdEstatusCredito);
            }
        });

        app.MapGet("ComisionesPromotor", (HttpRequest req, int? filtro, int? page, int? pageSize) =>
        {
            lock (state.Gate)
            {
                var promoter = Promoter(state.SessionOf(req));
                if (promoter == null) return Results.Unauthorized();
                var rows = state.Seed.PromoterCommissions
                    .Where(c => c.IdUserHolderPromotor == promoter.Id
                                && (filtro switch { 1 => c.IdCatEstatusMovimiento != 3, 2 => c.IdCatEstatusMovimiento == 3, _ => true }))
                    .OrderByDescending(c => c.Fecha).ThenByDescending(c => c.IdTransaccion)
                    .Select(c => new
                    {
                        c.IdTransaccion, c.IdCredito, c.Monto, c.Fecha, c.IdUserHolderPromotor, c.Concepto, c.IdCatEstatusMovimiento,
                        Estatus = EstatusComision.ElementAtOrDefault(c.IdCatEstatusMovimiento) ?? "", c.Descripcion,
                    })
                    .ToList();
                var (items, totalPages) = PageOf(rows, page, pageSize);
                return Ok(items, totalPages);
            }
        });
    }
}
