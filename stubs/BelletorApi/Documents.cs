// Stand-in of the app's server: client self-enrolment documents (INE, passport, proofs, selfie), contract and signature.
using System.Text.Json.Nodes;

namespace BelletorApi;

public partial class ApiState
{
    /// <summary>The name under files/ of each document a client stored, by membership and kind (ine, ineBack, pasaporte, …, firma).</summary>
    public Dictionary<(Membership, string), string> Documents { get; } = new();
    /// <summary>Where and from which IP each client signed last: the latitude, longitude and IP the app sent.</summary>
    public Dictionary<Membership, (string Latitude, string Longitude, string Ip)> Signatures { get; } = new();
}

public static partial class ApiServer
{
    /// <summary>Stores one uploaded picture (base64) as the client's document of this kind; false if it is no picture.</summary>
    static bool StoreDocument(ApiState state, User user, Membership membership, string kind, string? base64)
    {
        byte[] bytes;
        try { bytes = Convert.FromBase64String(base64 ?? ""); }
        catch (FormatException) { return false; }
        var png = bytes.Length > 8 && bytes[0] == 0x89 && bytes[1] == (byte)'P';
        if (!png && !(bytes.Length > 3 && bytes[0] == 0xFF && bytes[1] == 0xD8)) return false;
        var name = $"{kind}-{user.Id}-{membership.IdHolder}-{Guid.NewGuid():N}.{(png ? "png" : "jpg")}";
        state.Files[name] = bytes;
        state.Documents[(membership, kind)] = name;
        return true;
    }

    static string DocumentUrl(ApiState state, HttpRequest req, Membership membership, string kind) =>
        state.Documents.TryGetValue((membership, kind), out var name) ? FileUrl(req, name) : "";

    /// <summary>The contract (1), the terms (2) or the privacy notice (3), made from the holder's and the client's data.</summary>
    static string ContractHtml(ApiState state, User user, Membership membership, int type)
    {
        var holder = state.FindHolder(membership.IdHolder);
        var datos = membership.Datos ?? new JsonObject();
        static string H(object? value) => (value?.ToString() ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        // A clause of the client's data, left out when the data is not there.
        string C(string text, params string[] keys) =>
            keys.Any(k => string.IsNullOrWhiteSpace(datos[k]?.ToString())) ? "" : string.Format(text, keys.Select(k => H(datos[k])).ToArray());
        var nombre = H($"{datos["nombre"]} {datos["apellidoPaterno"]} {datos["apellidoMaterno"]}".Trim());
        var empresa = H(holder?.Name);
        return type switch
        {
            1 => $"<h2>Contrato de adelanto de nómina</h2><p>Contrato que celebran {empresa} y {nombre}" + C(", con RFC {0}", "rfc")
                 + C(", CURP {0}", "curp") + C(", número de empleado {0}", "numeroEmpleado")
                 + C(", con domicilio en {0} {1}", "calle", "numeroExterior") + C(", C.P. {0}", "codigoPostal") + ".</p>"
                 + "<p>Los adelantos se depositan" + C(" en la CLABE {0}", "clabe") + " y se descuentan de la nómina"
                 + C(" en el día de pago {0}", "diaPago") + C(", sobre un sueldo diario de ${0}", "sueldoDiario") + ".</p>"
                 + $"<p>Fecha: {DateTime.Today:dd/MM/yyyy}</p>",
            2 => $"<h2>Términos y Condiciones</h2><p>{nombre} usa los servicios de {empresa} con el correo {H(user.Email)} y su PIN "
                 + $"personal, que no debe compartir. Soporte: {H(holder?.TelefonoSoporte)}.</p>",
            3 => $"<h2>Aviso de Privacidad</h2><p>{empresa} trata los datos personales de {nombre}" + C(" (RFC {0})", "rfc")
                 + $" solo para su nómina y sus adelantos. Para ejercer sus derechos ARCO escriba desde {H(user.Email)} o llame al "
                 + $"{H(holder?.TelefonoSoporte)}.</p>",
            _ => "",
        };
    }

    static partial void MapDocuments(WebApplication app, ApiState state)
    {
        // The seeded clients' documents under review or validated: a placeholder picture each.
        foreach (var user in state.Users)
            foreach (var membership in user.Holders)
                foreach (var (field, kind) in new[] { ("ine", "ine"), ("ine", "ineBack"), ("pasaporte", "pasaporte"), ("selfie", "selfie"),
                    ("comprobanteDomicilio", "comprobanteDomicilio"), ("comprobanteIngresos", "comprobanteIngresos"), ("firmaDigital", "firma") })
                    if (membership.Configuracion?["datosValidados"]?[field]?.GetValue<int>() is 3 or 4 && !state.Documents.ContainsKey((membership, kind)))
                    {
                        state.Files[state.Documents[(membership, kind)] = $"{kind}-{user.Id}-{membership.IdHolder}.png"] = ApiState.BlankPng;
                    }

        // Each document: its path, the body keys of its pictures with their kinds, its validation and status field.
        foreach (var (path, pictures, validacion, field) in new[]
        {
            ("Ine", new[] { ("imagenFront", "ine"), ("imagenBack", "ineBack") }, "validacionIne", "ine"),
            ("Pasaporte", new[] { ("imagen", "pasaporte") }, "validacionPasaporte", "pasaporte"),
            ("ComprobanteDomicilio", new[] { ("imagen", "comprobanteDomicilio") }, "validacionComprobanteDomicilio", "comprobanteDomicilio"),
            ("ComprobanteIngresos", new[] { ("imagen", "comprobanteIngresos") }, "validacionComprobanteIngresos", "comprobanteIngresos"),
            ("Selfie", new[] { ("imagen", "selfie") }, "validacionSelfie", "selfie"),
            ("Firma", new[] { ("imagen", "firma") }, "validacionFirma", "firmaDigital"),
        })
        {
            // The passport's side comes as ineFront; its back is kept apart.
            string Kind(string kind, string? ineFront) => path == "Pasaporte" && ineFront?.Trim().ToLowerInvariant() == "false" ? kind + "Back" : kind;

            app.MapGet(path, (HttpRequest req, string? idUser, string? idHolder, string? ineFront) =>
            {
                lock (state.Gate)
                {
                    var client = Long(idUser) is long u ? ClientOf(state, req, u, Long(idHolder)) : null;
                    if (client == null) return Fail<string>("No se encontró el cliente.");
                    var membership = client.Value.Membership;
                    if (path == "Ine")
                        return Ok(new JsonObject { ["front"] = DocumentUrl(state, req, membership, "ine"), ["back"] = DocumentUrl(state, req, membership, "ineBack") });
                    return Ok(DocumentUrl(state, req, membership, Kind(pictures[0].Item2, ineFront)));
                }
            });

            async Task<IResult> Save(HttpRequest req)
            {
                var body = await BodyAsync(req);
                lock (state.Gate)
                {
                    var client = Long(Text(body, "idUser")) is long u ? ClientOf(state, req, u, Long(Text(body, "idHolder"))) : null;
                    if (client == null) return Fail<string>("No se encontró el cliente.");
                    var (user, membership) = client.Value;
                    // A side not sent keeps the stored one; a side with neither is refused.
                    foreach (var (key, kind) in pictures)
                    {
                        var sent = Field(body, key)?.ToString();
                        var k = Kind(kind, Text(body, "ineFront"));
                        if (string.IsNullOrEmpty(sent) ? !state.Documents.ContainsKey((membership, k)) : !StoreDocument(state, user, membership, k, sent))
                            return Fail<string>("Falta la foto o no es una imagen válida.");
                    }
                    if (path == "Selfie") user.Foto = state.Documents[(membership, "selfie")];
                    if (path == "Firma") state.Signatures[membership] = (Text(body, "latitude"), Text(body, "longitude"), Text(body, "IP"));
                    Mark(membership, validacion, 3, field);
                    FinishEnrolment(state, membership);
                    return Ok(DocumentUrl(state, req, membership, Kind(pictures[0].Item2, Text(body, "ineFront"))));
                }
            }
            app.MapPost(path, Save);
            app.MapPut(path, Save);
        }

        app.MapGet("Contrato", (HttpRequest req, string? idUser, string? idHolder, string? type) =>
        {
            lock (state.Gate)
            {
                var client = Long(idUser) is long u ? ClientOf(state, req, u, Long(idHolder)) : null;
                if (client == null) return Fail<string>("No se encontró el cliente.");
                var html = ContractHtml(state, client.Value.User, client.Value.Membership, int.TryParse(type, out var t) ? t : 0);
                if (html == "") return Fail<string>("No existe ese documento.");
                // The contract shown during the enrolment is the step the server sees of it.
                if (t == 1 && client.Value.Membership.Configuracion?["validacionContrato"]?.GetValue<int>() == 1)
                {
                    Mark(client.Value.Membership, "validacionContrato", 3, "contrato");
                    FinishEnrolment(state, client.Value.Membership);
                }
                return Ok(html);
            }
        });
    }
}
