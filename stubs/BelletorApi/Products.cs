// Stand-in of the app's server: the client's financial products, their limits and commission, the pagaré and transfers.
using System.Text.Json.Nodes;

namespace BelletorApi;

/// <summary>A holder's financial product, assigned to some of its clients.</summary>
public class Product
{
    public long Id { get; set; }
    public long IdHolder { get; set; }
    public string Nombre { get; set; } = "";
    public int Orden { get; set; }
    /// <summary>1 Transferencia, 2 PagoServicios, 3 TiempoAire.</summary>
    public int IdModalidadAsignacion { get; set; }
    /// <summary>1 AdelantoNomina, 2 TradicionalAutomatizado, 3 TradicionalManual.</summary>
    public int IdModalidadProducto { get; set; }
    public int PlazoMinimo { get; set; } = 1;
    public int PlazoMaximo { get; set; } = 1;
    public decimal MontoMinimo { get; set; }
    public decimal ComisionFija { get; set; }
    public decimal ComisionPorcentaje { get; set; }
    public List<long> Users { get; set; } = new();

    public decimal Comision(decimal monto) => ComisionFija + Math.Round(monto * ComisionPorcentaje / 100m, 2);

    static readonly string[] Modalidades = { "", "Adelanto de Nómina", "Tradicional Automatizado", "Tradicional Manual" };
    static readonly string[] Asignaciones = { "", "Transferencia", "Pago de Servicios", "Tiempo Aire" };
    public string ModalidadProducto => Modalidades[IdModalidadProducto];
    public string ModalidadAsignacion => Asignaciones[IdModalidadAsignacion];
}

/// <summary>What the app sends to Comision, Pagare, Transferencia, TiempoAire and PagoServicio (the fields each reads).</summary>
public record Solicitud(long IdHolder, long IdUser, int IdModalidadAsignacion, decimal Monto, long IdProductoFinanciero,
    int Plazo, DateTime FechaVencimiento, string? Pin);

public partial class Seed
{
    public List<Product> Products { get; set; } = new();
}

public partial class ApiState
{
    public List<Product> Products => Seed.Products;

    /// <summary>Days in each pay period (IdCatPeriodicidad 1 Semanal, 2 Quincenal, 3 Catorcenal, 4 Mensual).</summary>
    public static int DiasPeriodo(int? idCatPeriodicidad) => idCatPeriodicidad switch { 1 => 7, 3 => 14, 4 => 30, _ => 15 };

    /// <summary>What the client may owe in one pay period: half of the pay of the period.</summary>
    public static decimal Capacidad(Membership? m) =>
        Math.Round((m?.Datos?["sueldoDiario"]?.GetValue<decimal>() ?? 0) * DiasPeriodo(m?.Datos?["idCatPeriodicidad"]?.GetValue<int>()) * 0.5m, 2);

    /// <summary>The capacity less the charges (amount plus commission) of the movements not cancelled nor settled.</summary>
    public decimal Disponible(long idUser, Membership? m) => Capacidad(m) - Movements
        .Where(x => x.IdUser == idUser && x.IdHolder == m?.IdHolder && x.Estatus is 1 or 3).Sum(x => x.Monto + x.Comision);

    /// <summary>The session's client membership, or null for a promoter or another holder.</summary>
    public static Membership? ClientOf(Session s) => s.User.Holders.FirstOrDefault(m => m.IdHolder == s.Holder.Id && m.IdRole == 1);

    /// <summary>The product of the session's holder assigned to its user, or null.</summary>
    public Product? ProductOf(Session s, long id) =>
        Products.FirstOrDefault(p => p.Id == id && p.IdHolder == s.Holder.Id && p.Users.Contains(s.User.Id));

    /// <summary>The largest amount whose amount plus commission fits in what is available.</summary>
    public static decimal MontoMaximo(Product p, decimal disponible) =>
        Math.Max(0, Math.Floor((disponible - p.ComisionFija) / (1 + p.ComisionPorcentaje / 100m)));

    /// <summary>Why the request can't be charged, or null: the product, its term and amount limits, and what is available.</summary>
    public string? Rechazo(Session s, Solicitud r, out Product? product, out Membership? m)
    {
        product = ProductOf(s, r.IdProductoFinanciero);
        m = ClientOf(s);
        if (product == null || m == null || product.IdModalidadAsignacion != r.IdModalidadAsignacion)
            return "El producto financiero no está disponible.";
        if (r.Plazo < product.PlazoMinimo || r.Plazo > product.PlazoMaximo)
            return $"El plazo debe estar entre {product.PlazoMinimo} y {product.PlazoMaximo}.";
        if (r.Monto < product.MontoMinimo) return $"El monto mínimo es de {product.MontoMinimo.ToString("C2", ApiServer.Mx)}.";
        if (r.Monto + product.Comision(r.Monto) > Disponible(s.User.Id, m))
            return $"El monto más la comisión supera tu disponible de {Disponible(s.User.Id, m).ToString("C2", ApiServer.Mx)}.";
        return null;
    }

    /// <summary>The due date: the end of the last pay period of the term.</summary>
    public static DateTime Vencimiento(Membership m, int plazo) =>
        DateTime.Today.AddDays(DiasPeriodo(m.Datos?["idCatPeriodicidad"]?.GetValue<int>()) * Math.Max(plazo, 1));

    /// <summary>Checks the PIN and the limits, then adds the movement "En Proceso"; null when refused.</summary>
    public Movement? Cargar(Session s, Solicitud r, string concepto, out string? rechazo)
    {
        rechazo = s.User.Pin != (r.Pin ?? "").Trim() ? "El PIN de seguridad no es correcto." : Rechazo(s, r, out var product, out var m);
        if (rechazo != null) return null;
        var movement = new Movement
        {
            Id = Movements.Count == 0 ? 1 : Movements.Max(x => x.Id) + 1, IdUser = s.User.Id, IdHolder = s.Holder.Id,
            IdProductoFinanciero = r.IdProductoFinanciero, Fecha = DateTime.Now, Concepto = concepto, Monto = r.Monto,
            Comision = ProductOf(s, r.IdProductoFinanciero)!.Comision(r.Monto), Estatus = 1,
        };
        Movements.Add(movement);
        return movement;
    }
}

public static partial class ApiServer
{
    /// <summary>The product's limits for the client (ProductoFinancieroCliente): what is available, the largest amount
    /// and the largest payment per period.</summary>
    static object Limites(ApiState state, Product p, long idUser, Membership m)
    {
        var disponible = state.Disponible(idUser, m);
        var maximo = ApiState.MontoMaximo(p, disponible);
        return new
        {
            IdUser = idUser, m.IdHolder, IdProductoFinanciero = p.Id, p.IdModalidadProducto, p.ModalidadProducto,
            MontoDisponible = disponible, p.MontoMinimo, MontoMaximo = maximo, p.PlazoMinimo, p.PlazoMaximo,
            CapacidadDeuda = Math.Floor(maximo / p.PlazoMaximo), SueldoDiario = Dato(m, "sueldoDiario"),
        };
    }

    static partial void MapProducts(WebApplication app, ApiState state)
    {
        app.MapGet("ProductoFinanciero", (HttpRequest req) =>
        {
            lock (state.Gate)
            {
                var s = state.SessionOf(req);
                if (s == null) return Results.Unauthorized();
                var m = ApiState.ClientOf(s);
                if (m == null) return Fail("Solo los clientes tienen productos financieros.", new List<object>());
                var disponible = state.Disponible(s.User.Id, m);
                return Ok(state.Products.Where(p => p.IdHolder == s.Holder.Id && p.Users.Contains(s.User.Id)).OrderBy(p => p.Orden)
                    .Select(p => new
                    {
                        IdUserHolderProductoFinanciero = m.Id * 1000 + p.Id, IdProductoFinanciero = p.Id, NombreProductoFinanciero = p.Nombre,
                        p.Orden, p.PlazoMinimo, p.PlazoMaximo, IdCatUnidadPlazo = 1, UnidadPlazo = "Periodos de pago", UnidadMonto = "MXN",
                        p.ModalidadProducto, p.IdModalidadProducto, p.IdModalidadAsignacion, p.ModalidadAsignacion,
                        MontoInicial = p.MontoMinimo, MontoFinal = ApiState.MontoMaximo(p, disponible), p.IdHolder, IdUserHolder = m.Id,
                        IdUser = s.User.Id, Monto = ApiState.MontoMaximo(p, disponible), Saldo = disponible, Estatus = "Activo",
                    }).ToList());
            }
        });

        app.MapGet("ValidacionProductoFinanciero", (HttpRequest req, long id, int idModalidadAsignacion) =>
        {
            lock (state.Gate)
            {
                var s = state.SessionOf(req);
                if (s == null) return Results.Unauthorized();
                var p = state.ProductOf(s, id);
                var m = ApiState.ClientOf(s);
                if (p == null || m == null || p.IdModalidadAsignacion != idModalidadAsignacion)
                    return Fail<string>("El producto financiero no está disponible.");
                var disponible = state.Disponible(s.User.Id, m);
                if (ApiState.MontoMaximo(p, disponible) < Math.Max(p.MontoMinimo, 1))
                    return Fail<string>($"Tu disponible de {disponible.ToString("C2", ApiServer.Mx)} no alcanza el monto mínimo de {p.Nombre}.");
                return Ok("OK");
            }
        });

        app.MapGet("Transferencia", (HttpRequest req, long id) =>
        {
            lock (state.Gate)
            {
                var s = state.SessionOf(req);
                if (s == null) return Results.Unauthorized();
                var p = state.ProductOf(s, id);
                var m = ApiState.ClientOf(s);
                if (p == null || m == null || p.IdModalidadAsignacion != 1) return Fail<object>("El producto financiero no está disponible.");
                return Ok(Limites(state, p, s.User.Id, m));
            }
        });

        app.MapPost("Comision", async (HttpRequest req) =>
        {
            var r = await req.ReadFromJsonAsync<Solicitud>();
            lock (state.Gate)
            {
                var s = r == null ? null : AsClient(state, req, state.SessionOf(req), r.IdUser); // a promoter asks for its client
                if (s == null || r == null) return Results.Unauthorized();
                var rechazo = state.Rechazo(s, r, out var p, out var m);
                if (rechazo != null) return Fail<object>(rechazo);
                return Ok<object>(new
                {
                    Banco = s.User.Banco, Clabe = m!.Datos?["clabe"]?.GetValue<string>() ?? s.User.Cuenta, r.Monto,
                    Comision = p!.Comision(r.Monto), FechaVencimiento = ApiState.Vencimiento(m, r.Plazo),
                });
            }
        });

        app.MapPost("Pagare", async (HttpRequest req) =>
        {
            var r = await req.ReadFromJsonAsync<Solicitud>();
            lock (state.Gate)
            {
                var s = r == null ? null : AsClient(state, req, state.SessionOf(req), r.IdUser);
                if (s == null || r == null) return Results.Unauthorized();
                var rechazo = state.Rechazo(s, r, out var p, out _);
                if (rechazo != null) return Fail<string>(rechazo);
                var name = $"pagare-{ApiState.NewToken()[..12].ToLowerInvariant()}.pdf";
                var comision = p!.Comision(r.Monto);
                state.Files[name] = Pdf($"PAGARÉ - {s.Holder.Name}", $"Cliente: {s.User.NombreCompleto}",
                    $"Debo y pagaré incondicionalmente a la orden de {s.Holder.Name} la cantidad de {(r.Monto + comision).ToString("C2", ApiServer.Mx)}",
                    $"({r.Monto.ToString("C2", ApiServer.Mx)} de principal y {comision.ToString("C2", ApiServer.Mx)} de comisión) por {p.Nombre},",
                    $"en {r.Plazo} pago(s), con vencimiento el {r.FechaVencimiento:dd/MM/yyyy}.");
                return Ok(FileUrl(req, name));
            }
        });

        app.MapPost("Transferencia", async (HttpRequest req) =>
        {
            var r = await req.ReadFromJsonAsync<Solicitud>();
            lock (state.Gate)
            {
                var s = state.SessionOf(req);
                if (s == null || r == null) return Results.Unauthorized();
                var movement = state.Cargar(s, r, $"Transferencia {state.ProductOf(s, r.IdProductoFinanciero)?.Nombre}", out var rechazo);
                return movement == null ? Fail<object>(rechazo!) : Ok<object>(movement.Id);
            }
        });
    }
}
