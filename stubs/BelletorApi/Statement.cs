// Stand-in of the app's server: the client's statement and movements (with their documents), notifications and signed contract.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace BelletorApi;

public static partial class ApiServer
{
    public static readonly CultureInfo Mx = CultureInfo.GetCultureInfo("es-MX");

    static readonly string[] Periodos = { "", "Semanal", "Quincenal", "Catorcenal", "Mensual" };

    static decimal Dato(Membership? m, string key) => m?.Datos?[key] is JsonValue v && v.TryGetValue<decimal>(out var d) ? d : 0;

    /// <summary>The name of the pay period by DatosCliente.idCatPeriodicidad.</summary>
    static string Periodo(Membership? m) => Dato(m, "idCatPeriodicidad") is var p && p is >= 1 and <= 4 ? Periodos[(int)p] : "";

    /// <summary>The session's own membership (user, holder and role).</summary>
    static Membership? MembershipOf(Session s) =>
        s.User.Holders.FirstOrDefault(m => m.IdHolder == s.Holder.Id && m.IdRole == s.IdRole);

    /// <summary>One 0-based page of the items and the number of pages; past the end the page is empty.</summary>
    static (List<T> Items, int TotalPages) PageOf<T>(List<T> all, int? page, int? pageSize)
    {
        var size = pageSize > 0 ? pageSize.Value : 20;
        var p = Math.Max(0, page ?? 0);
        return (all.Skip(p * size).Take(size).ToList(), (all.Count + size - 1) / size);
    }

    /// <summary>A one-page PDF with these lines of text (Helvetica, Latin-1).</summary>
    public static byte[] Pdf(params string[] lines)
    {
        var text = string.Join(" T* ", lines.Select(l => "(" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj"));
        var content = $"BT /F1 12 Tf 16 TL 50 780 Td {text} ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(content)} >>\nstream\n{content}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }

    static readonly string[] EstatusMovimiento = { "", "En Proceso", "Cancelado", "Transferido", "Liquidado" };

    /// <summary>The movement's document under files/: made from its data the first time it is listed, unless it has one.</summary>
    static string DocumentOf(ApiState state, Movement m, User user, Holder? holder)
    {
        if (string.IsNullOrWhiteSpace(m.Documento)) m.Documento = $"movimiento-{m.Id}.pdf";
        if (!state.Files.ContainsKey(m.Documento))
            state.Files[m.Documento] = Pdf($"{holder?.Name} - Comprobante de movimiento", $"Folio: {m.Id}",
                $"Cliente: {user.NombreCompleto}", $"Fecha: {m.Fecha.ToString("g", Mx)}", $"Concepto: {m.Concepto}",
                $"Monto: {m.Monto.ToString("C", Mx)}", $"Comisión: {m.Comision.ToString("C", Mx)}",
                $"Total: {(m.Monto + m.Comision).ToString("C", Mx)}",
                $"Estatus: {(m.Estatus is >= 1 and <= 4 ? EstatusMovimiento[m.Estatus] : "")}");
        return m.Documento;
    }

    static partial void MapStatement(WebApplication app, ApiState state)
    {
        app.MapGet("EstadoCuenta", (HttpRequest req, string? id) =>
        {
            lock (state.Gate)
            {
                var session = state.SessionOf(req);
                if (session == null) return Results.Unauthorized();
                if (!long.TryParse(id, out var u) || u != session.User.Id)
                    return Fail<object>("La sesión no corresponde al usuario solicitado.");
                var m = MembershipOf(session);
                var capacidad = ApiState.Capacidad(m);
                var disponible = state.Disponible(u, m);
                return Ok<object>(new
                {
                    IdUser = u, SalarioDiario = Dato(m, "sueldoDiario"), Periodicidad = Periodo(m),
                    CapacidadMaxima = capacidad, CapacidadDisponible = disponible, Balance = capacidad - disponible,
                });
            }
        });

        app.MapGet("Movimientos", (HttpRequest req, int? page, int? pageSize) =>
        {
            lock (state.Gate)
            {
                var session = state.SessionOf(req);
                if (session == null) return Results.Unauthorized();
                var (items, totalPages) = PageOf(state.Movements
                    .Where(m => m.IdUser == session.User.Id && m.IdHolder == session.Holder.Id)
                    .OrderByDescending(m => m.Fecha).ThenByDescending(m => m.Id).ToList(), page, pageSize);
                return Ok(items.Select(m => new
                {
                    m.Fecha, m.Concepto, m.Monto, Cargo = m.Monto + m.Comision, EstatusMovimiento = m.Estatus,
                    UrlPdf = FileUrl(req, DocumentOf(state, m, session.User, session.Holder)),
                }).ToList(), totalPages);
            }
        });

        app.MapGet("Notificacion", (HttpRequest req, int? page, int? pageSize) =>
        {
            lock (state.Gate)
            {
                var session = state.SessionOf(req);
                if (session == null) return Results.Unauthorized();
                var mine = state.Notifications.Where(n => n.IdUser == session.User.Id && n.IdHolder == session.Holder.Id)
                    .OrderByDescending(n => n.Fecha).ThenByDescending(n => n.Id)
                    .Select(n => new
                    {
                        IdNotificacion = n.Id, n.Titulo, n.Descripcion, n.Fecha, Imagen = (string?)null, n.PageToOpen, n.Parameters,
                    }).ToList();
                var (items, totalPages) = PageOf(mine, page, pageSize);
                return Ok(items, totalPages);
            }
        });

        app.MapGet("ContratoConsulta", (HttpRequest req, string? idUser) =>
        {
            lock (state.Gate)
            {
                var session = state.SessionOf(req);
                if (session == null) return Results.Unauthorized();
                if (!long.TryParse(idUser, out var u) || u != session.User.Id)
                    return Fail<string>("La sesión no corresponde al usuario solicitado.");
                var m = MembershipOf(session);
                if (m?.Configuracion?["datosValidados"]?["contrato"]?.GetValue<int>() != 4)
                    return Fail<string>("Tu contrato aún no ha sido validado.");
                string D(string key) => m.Datos?[key]?.ToString() ?? "";
                var name = $"contrato-{u}-{session.Holder.Id}.pdf";
                state.Files[name] = Pdf($"Contrato de adelanto de nómina - {session.Holder.Name}",
                    $"Cliente: {session.User.NombreCompleto}", $"RFC: {D("rfc")}   CURP: {D("curp")}",
                    $"Domicilio: {D("calle")} {D("numeroExterior")}, C.P. {D("codigoPostal")}",
                    $"Empresa: {D("empresa")}   No. de empleado: {D("numeroEmpleado")}",
                    $"Salario diario: {Dato(m, "sueldoDiario").ToString("C", Mx)}   Periodicidad: {Periodo(m)}",
                    $"Capacidad máxima: {ApiState.Capacidad(m).ToString("C", Mx)}",
                    $"Cuenta CLABE: {D("clabe")}   Correo: {session.User.Email}",
                    "Contrato firmado y validado.");
                return Ok(FileUrl(req, name));
            }
        });
    }
}
