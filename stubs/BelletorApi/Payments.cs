// Stand-in of the app's server: airtime top-ups and service payments, charged like transfers.
namespace BelletorApi;

/// <summary>What the app sends to TiempoAire (SolicitudTiempoAire) and PagoServicio (SolicitudPagoServicio).</summary>
public record SolicitudPago(long IdHolder, long IdUser, int IdModalidadAsignacion, long IdProductoFinanciero, decimal Monto,
    string? IdCompany, string? Telefono, string? Servicio, string? Referencia, string? Pin);

public static partial class ApiServer
{
    static partial void MapPayments(WebApplication app, ApiState state)
    {
        app.MapPost("TiempoAire", async (HttpRequest req) =>
        {
            var r = await req.ReadFromJsonAsync<SolicitudPago>();
            lock (state.Gate)
            {
                var s = state.SessionOf(req);
                if (s == null || r == null) return Results.Unauthorized();
                // The own number comes formatted ("+52 551 234 5678"), a typed one as digits: ten digits either way.
                var telefono = new string((r.Telefono ?? "").Where(char.IsDigit).ToArray());
                if (telefono.StartsWith("52") && telefono.Length == 12) telefono = telefono[2..];
                if (telefono.Length != 10) return Fail<int>("El número de teléfono debe tener 10 dígitos.");
                if (string.IsNullOrWhiteSpace(r.IdCompany)) return Fail<int>("Debes seleccionar una compañía.");
                var movement = state.Cargar(s, new Solicitud(r.IdHolder, r.IdUser, 3, r.Monto, r.IdProductoFinanciero, 1, default, r.Pin),
                    $"Tiempo aire {r.IdCompany} {telefono}", out var rechazo);
                return movement == null ? Fail<int>(rechazo!) : Ok((int)movement.Id);
            }
        });

        app.MapPost("PagoServicio", async (HttpRequest req) =>
        {
            var r = await req.ReadFromJsonAsync<SolicitudPago>();
            lock (state.Gate)
            {
                var s = state.SessionOf(req);
                if (s == null || r == null) return Results.Unauthorized();
                if (string.IsNullOrWhiteSpace(r.Servicio) || string.IsNullOrWhiteSpace(r.Referencia))
                    return Fail<bool>("Debes indicar el servicio y su referencia.");
                // The app sends no product: the client's service-payment product is the one charged.
                var product = state.Products.FirstOrDefault(p => p.IdHolder == s.Holder.Id && p.Users.Contains(s.User.Id) && p.IdModalidadAsignacion == 2);
                var movement = state.Cargar(s, new Solicitud(r.IdHolder, r.IdUser, 2, r.Monto, product?.Id ?? 0, 1, default, r.Pin),
                    $"Pago de servicio {r.Servicio.Trim()} (referencia {r.Referencia.Trim()})", out var rechazo);
                return movement == null ? Fail<bool>(rechazo!) : Ok(true);
            }
        });
    }
}
