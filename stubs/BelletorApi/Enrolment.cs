// Stand-in of the app's server: client self-enrolment (RFC lookup, personal data, PIN, address, e-mail, phone code).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace BelletorApi;

/// <summary>An employee pre-loaded by RFC who is not yet a user; the user (ids, data, enrolment state)
/// joins ApiState.Users when every step the holder asks for is done.</summary>
public class Employee
{
    public string Rfc { get; set; } = "";
    public User User { get; set; } = new();
    [System.Text.Json.Serialization.JsonIgnore]
    public Membership Membership => User.Holders[0];
}

/// <summary>What the server keeps between runs in the file that BELLETOR_API_STATE names: the employees as they
/// enrolled, which of them are users, every user's PIN and the enrolment documents.</summary>
public class SavedEnrolments
{
    public List<Employee> Employees { get; set; } = new();
    public List<long> Enrolled { get; set; } = new();
    public Dictionary<long, string> Pins { get; set; } = new();
    public List<SavedDocument> Documents { get; set; } = new();
}

public record SavedDocument(long IdUser, long IdHolder, string Kind, string Name, byte[] Bytes);

/// <summary>A colonia of a postal code, CatColonia's camelCase JSON.</summary>
public record ColoniaRow(long IdCatColonia, string Colonia, string CodigoPostal, long IdCatMunicipio, string Municipio,
    string Ciudad, long IdCatEstado, string Estado, int IdPais, string Pais);

public partial class Seed
{
    public List<Employee> Employees { get; set; } = new();
    public List<ColoniaRow> Colonias { get; set; } = new();
}

public partial class ApiState
{
    /// <summary>Phone codes sent and not yet confirmed, by the client's membership.</summary>
    public Dictionary<Membership, (string Celular, string Codigo)> PhoneCodes { get; } = new();
    /// <summary>E-mail verification links sent and not yet opened, by token.</summary>
    public Dictionary<string, Membership> EmailLinks { get; } = new();
}

public static partial class ApiServer
{
    /// <summary>The client an enrolment call names: an enrolling employee (no token needed), else the
    /// session's own client membership, or a client of the promoter's holder.</summary>
    static (User User, Membership Membership)? ClientOf(ApiState state, HttpRequest req, long idUser, long? idHolder = null)
    {
        var employee = state.Seed.Employees.FirstOrDefault(e => e.User.Id == idUser && (idHolder == null || e.Membership.IdHolder == idHolder));
        if (employee != null) return (employee.User, employee.Membership);
        var session = state.SessionOf(req);
        if (session == null) return null;
        var holder = idHolder ?? session.Holder.Id;
        var user = session.User.Id == idUser ? session.User
            : session.IdRole == 2 && holder == session.Holder.Id ? state.Users.FirstOrDefault(u => u.Id == idUser) : null;
        var membership = user?.Holders.FirstOrDefault(m => m.IdHolder == holder && m.IdRole == 1);
        return membership == null ? null : (user!, membership);
    }

    static long? Long(string? value) => long.TryParse(value, out var n) ? n : null;

    static async Task<JsonObject?> BodyAsync(HttpRequest req)
    {
        try { return await req.ReadFromJsonAsync<JsonObject>(); }
        catch (Exception e) when (e is System.Text.Json.JsonException or InvalidOperationException) { return null; }
    }

    /// <summary>A body's value by name, whatever its case (typed bodies come PascalCase, anonymous ones camelCase).</summary>
    static JsonNode? Field(JsonObject? body, string name) =>
        body?.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

    static string Text(JsonObject? body, string name) => Field(body, name)?.ToString().Trim() ?? "";

    static JsonObject Part(JsonObject parent, string name) =>
        parent[name] as JsonObject ?? (JsonObject)(parent[name] = new JsonObject());

    /// <summary>A step's data arrived: its validation and each of its fields the holder asks for (not 2) go to
    /// <paramref name="status"/> (3 en proceso de validación, 4 validado).</summary>
    static void Mark(Membership membership, string? validacion, int status, params string[] fields)
    {
        var conf = membership.Configuracion ??= new JsonObject();
        var validados = Part(conf, "datosValidados");
        foreach (var field in fields)
            if (validados[field]?.GetValue<int>() != 2) validados[field] = status;
        if (validacion != null) conf[validacion] = status;
    }

    /// <summary>The banks the app offers (its Data/bancos.json): Id and Nombre.</summary>
    static readonly JsonArray Bancos = (JsonArray)JsonNode.Parse(typeof(ApiServer).Assembly.GetManifestResourceStream("bancos.json")!)!;

    /// <summary>An employee whose PIN, e-mail and every required step (no status left at 1) are in becomes a user.</summary>
    static void FinishEnrolment(ApiState state, Membership membership)
    {
        var employee = state.Seed.Employees.FirstOrDefault(e => e.Membership == membership);
        if (employee == null || state.Users.Contains(employee.User) || employee.User.Pin == "" || employee.User.Email == "") return;
        var conf = membership.Configuracion ?? new JsonObject();
        if (conf.Any(p => p.Key.StartsWith("validacion") && p.Value?.GetValue<int>() == 1)
            || (conf["datosValidados"]?["telefono"]?.GetValue<int>() ?? 2) == 1) return;
        var datos = membership.Datos ?? new JsonObject();
        employee.User.NombreCompleto = $"{datos["nombre"]} {datos["apellidoPaterno"]} {datos["apellidoMaterno"]}".Trim();
        employee.User.Cuenta = datos["clabe"]?.ToString() ?? employee.User.Cuenta;
        employee.User.Banco = Bancos.FirstOrDefault(b => b?["Id"]?.ToString() == datos["idCatBanco"]?.ToString())?["Nombre"]?.ToString() ?? employee.User.Banco;
        state.Users.Add(employee.User);
        state.Notify(employee.User.Id, membership.IdHolder, "Registro terminado", "Tu registro está en validación.");
    }

    /// <summary>ClienteConfiguracion of a client: what the holder asks for and where the client's enrolment stands.</summary>
    static JsonObject Configuration(ApiState state, User user, Membership membership)
    {
        var conf = new JsonObject();
        foreach (var part in new[] { state.FindHolder(membership.IdHolder)?.Requeridos, membership.Configuracion })
            foreach (var (key, value) in part ?? new JsonObject()) conf[key] = value?.DeepClone();
        Part(conf, "datosValidados")["idUser"] = user.Id;
        Part(conf, "datosValidadosObservaciones")["idUser"] = user.Id;
        conf["idUser"] = user.Id;
        conf["idHolder"] = membership.IdHolder;
        conf["nombre"] = user.NombreCompleto;
        conf["email"] = user.Email;
        conf["modalidad"] = membership.IdRole;
        return conf;
    }

    /// <summary>The data each form sends that the holder may ask for: its key, the holder's *Cliente flag and its label.</summary>
    static readonly (string Path, string Key, string Group, string Flag, string Label)[] Required =
    {
        ("RegistroDatosPersonales", "nombre", "datosPersonalesRequeridosHolder", "nombreCliente", "Nombre"),
        ("RegistroDatosPersonales", "apellidoPaterno", "datosPersonalesRequeridosHolder", "apellidoPaternoCliente", "Apellido Paterno"),
        ("RegistroDatosPersonales", "apellidoMaterno", "datosPersonalesRequeridosHolder", "apellidoMaternoCliente", "Apellido Materno"),
        ("RegistroDatosPersonales", "rfc", "datosPersonalesRequeridosHolder", "rfcHomoclaveCliente", "R.F.C."),
        ("RegistroDatosPersonales", "curp", "datosPersonalesRequeridosHolder", "curpCliente", "CURP"),
        ("RegistroDatosPersonales", "numeroEmpleado", "datosLaboralesRequeridosHolder", "numeroEmpleadoCliente", "Número de Empleado"),
        ("RegistroDatosPersonales", "fechaIngreso", "datosLaboralesRequeridosHolder", "fechaIngresoCliente", "Fecha de Ingreso"),
        ("RegistroDatosPersonales", "sueldoDiario", "datosLaboralesRequeridosHolder", "sueldoCliente", "Sueldo Diario"),
        ("RegistroDatosPersonales", "idCatPeriodicidad", "ingresosRequeridosHolder", "periodicidadCliente", "Periodicidad"),
        ("RegistroDatosPersonales", "diaPago", "ingresosRequeridosHolder", "diaPagoCliente", "Día de Pago"),
        ("RegistroDatosPersonales", "idCatBanco", "datosFinancierosRequeridosHolder", "bancoCliente", "Banco"),
        ("RegistroDatosPersonales", "clabe", "datosFinancierosRequeridosHolder", "clabeCliente", "Clabe"),
        ("ValidacionDatos", "sexo", "datosPersonalesRequeridosHolder", "sexoCliente", "Sexo"),
        ("ValidacionDatos", "fechaNacimiento", "datosPersonalesRequeridosHolder", "fechaNacimientoCliente", "Fecha de Nacimiento"),
        ("ValidacionDatos", "codigoPostal", "datosPersonalesRequeridosHolder", "codigoPostalCliente", "Código Postal"),
        ("ValidacionDatos", "idCatColonia", "datosPersonalesRequeridosHolder", "coloniaCliente", "Colonia"),
        ("ValidacionDatos", "calle", "datosPersonalesRequeridosHolder", "calleCliente", "Calle"),
        ("ValidacionDatos", "numeroExterior", "datosPersonalesRequeridosHolder", "numeroExteriorCliente", "Número Exterior"),
    };

    static void LoadEnrolments(ApiState state, string path)
    {
        if (!File.Exists(path)) return;
        var saved = System.Text.Json.JsonSerializer.Deserialize<SavedEnrolments>(File.ReadAllText(path), System.Text.Json.JsonSerializerOptions.Web);
        foreach (var employee in saved?.Employees ?? new())
        {
            state.Seed.Employees.RemoveAll(e => e.User.Id == employee.User.Id);
            state.Seed.Employees.Add(employee);
            if (saved!.Enrolled.Contains(employee.User.Id)) state.Users.Add(employee.User);
        }
        foreach (var user in state.Users)
            if (saved!.Pins.TryGetValue(user.Id, out var pin)) user.Pin = pin;
        var users = state.Seed.Employees.Select(e => e.User).Concat(state.Users).ToList();
        foreach (var document in saved!.Documents)
            if (users.FirstOrDefault(u => u.Id == document.IdUser)?.Holders.FirstOrDefault(m => m.IdHolder == document.IdHolder && m.IdRole == 1) is Membership membership)
            {
                state.Files[document.Name] = document.Bytes;
                state.Documents[(membership, document.Kind)] = document.Name;
            }
    }

    static void SaveEnrolments(ApiState state, string path)
    {
        var owners = state.Seed.Employees.Select(e => e.User).Concat(state.Users).Distinct()
            .SelectMany(u => u.Holders.Select(m => (User: u, Membership: m))).ToList();
        var saved = new SavedEnrolments
        {
            Employees = state.Seed.Employees,
            Enrolled = state.Seed.Employees.Where(e => state.Users.Contains(e.User)).Select(e => e.User.Id).ToList(),
            Pins = state.Users.ToDictionary(u => u.Id, u => u.Pin),
        };
        foreach (var ((membership, kind), name) in state.Documents)
            if (owners.FirstOrDefault(o => o.Membership == membership) is { User: not null } owner && state.Files.TryGetValue(name, out var bytes))
                saved.Documents.Add(new SavedDocument(owner.User.Id, membership.IdHolder, kind, name, bytes));
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
        File.WriteAllText(path, System.Text.Json.JsonSerializer.Serialize(saved, System.Text.Json.JsonSerializerOptions.Web));
    }

    static partial void MapEnrolment(WebApplication app, ApiState state)
    {
        // Enrolments outlive the run when BELLETOR_API_STATE names a file (./start does): loaded now, saved after each enrolment call.
        var statePath = Environment.GetEnvironmentVariable("BELLETOR_API_STATE");
        if (!string.IsNullOrWhiteSpace(statePath))
        {
            lock (state.Gate) LoadEnrolments(state, statePath);
            var paths = new[] { "BusquedaRfc", "RegistroDatosPersonales", "ValidacionDatos", "Pin", "Colonia", "Correo", "ValidarCorreo", "Celular",
                "Ine", "Pasaporte", "ComprobanteDomicilio", "ComprobanteIngresos", "Selfie", "Contrato", "Firma" };
            app.Use(async (context, next) =>
            {
                await next();
                if (context.Request.Method != "GET" || context.Request.Path.StartsWithSegments("/Contrato") || context.Request.Path.StartsWithSegments("/ValidarCorreo"))
                    if (paths.Any(p => context.Request.Path.StartsWithSegments("/" + p)))
                        lock (state.Gate) SaveEnrolments(state, statePath);
            });
        }

        app.MapGet("BusquedaRfc", (string? rfc) =>
        {
            lock (state.Gate)
            {
                var key = (rfc ?? "").Trim();
                var employee = state.Seed.Employees.FirstOrDefault(e => string.Equals(e.Rfc, key, StringComparison.OrdinalIgnoreCase));
                if (employee == null) return Fail<JsonObject>($"No se encontró un empleado con el RFC {key}.");
                if (state.Users.Contains(employee.User)) return Fail<JsonObject>("Ese RFC ya tiene una cuenta registrada.");
                return Ok(Configuration(state, employee.User, employee.Membership));
            }
        });

        app.MapGet("RegistroDatosPersonales", (HttpRequest req, string? idUser, string? idHolder) =>
        {
            lock (state.Gate)
            {
                var client = Long(idUser) is long u ? ClientOf(state, req, u, Long(idHolder)) : null;
                if (client?.Membership.Datos == null) return Fail<JsonObject>("No se encontraron los datos del cliente.");
                var datos = (JsonObject)client.Value.Membership.Datos.DeepClone();
                datos["idUser"] = client.Value.User.Id;
                datos["telefonoSoporte"] = state.FindHolder(client.Value.Membership.IdHolder)?.TelefonoSoporte;
                return Ok(datos);
            }
        });

        // Personal, payroll and bank data (DatosPersonalesPage) and birth and address data (ValidacionDatosPage):
        // the whole DatosCliente, PascalCase; POSTed in the enrolment, PUT from an edit.
        foreach (var (path, validacion, fields) in new[]
        {
            ("RegistroDatosPersonales", "validacionDatosPersonales", new[] { "nombre", "apellidoPaterno", "apellidoMaterno", "rfc", "curp",
                "numeroEmpleado", "fechaIngreso", "sueldoDiario", "periodicidad", "diaPago", "diaPago2", "banco", "clabe" }),
            ("ValidacionDatos", "validacionDatos", new[] { "sexo", "fechaNacimiento", "lugarNacimiento", "estadoCivil", "codigoPostal",
                "colonia", "calle", "numeroExterior", "numeroInterior" }),
        })
        {
            async Task<IResult> Save(HttpRequest req)
            {
                var body = await BodyAsync(req);
                lock (state.Gate)
                {
                    var client = Long(Text(body, "idUser")) is long u ? ClientOf(state, req, u) : null;
                    if (body == null || client == null) return Fail<bool>("No se encontró el cliente.");
                    var requeridos = Configuration(state, client.Value.User, client.Value.Membership);
                    var missing = Required.Where(r => r.Path == path && Text(body, r.Key) == ""
                        && requeridos[r.Group]?[r.Flag]?.GetValue<bool>() == true).Select(r => r.Label).ToList();
                    if (missing.Count > 0) return Fail<bool>("Faltan datos: " + string.Join(", ", missing) + ".");
                    if (path == "ValidacionDatos" && DateTime.TryParse(Text(body, "fechaNacimiento"), out var nacimiento)
                        && nacimiento.Date > DateTime.Today.AddYears(-18))
                        return Fail<bool>("Debes ser mayor de edad: revisa tu fecha de nacimiento.");
                    if (path == "ValidacionDatos" && Text(body, "codigoPostal") is var cp && cp != ""
                        && !state.Seed.Colonias.Any(c => c.CodigoPostal == cp && c.IdCatColonia == Long(Text(body, "idCatColonia"))))
                        return Fail<bool>("Selecciona una colonia del código postal.");
                    var datos = client.Value.Membership.Datos ??= new JsonObject();
                    foreach (var (key, value) in body)
                        if (key.Length > 0 && key != "IdUser" && key != "TelefonoSoporte")
                            datos[char.ToLowerInvariant(key[0]) + key[1..]] = value?.DeepClone();
                    Mark(client.Value.Membership, validacion, 3, fields);
                    FinishEnrolment(state, client.Value.Membership);
                    return Ok(true);
                }
            }
            app.MapPost(path, Save);
            app.MapPut(path, Save);
        }

        async Task<IResult> SavePin(HttpRequest req)
        {
            var body = await BodyAsync(req);
            lock (state.Gate)
            {
                var id = Long(Text(body, "idUser"));
                var client = id is long u ? ClientOf(state, req, u, Long(Text(body, "idHolder"))) : null;
                // A promoter changes its own PIN too.
                var user = client?.User ?? (state.SessionOf(req)?.User is User own && own.Id == id ? own : null);
                if (user == null) return Fail<bool>("No se encontró el cliente.");
                var pin = Text(body, "pin");
                if (!Regex.IsMatch(pin, @"^\d{4,}$")) return Fail<bool>("El PIN debe tener al menos 4 dígitos.");
                user.Pin = pin;
                if (client != null) FinishEnrolment(state, client.Value.Membership);
                return Ok(true);
            }
        }
        app.MapPost("Pin", SavePin);
        app.MapPut("Pin", SavePin);

        app.MapGet("Colonia", (string? idPais, string? codigoPostal) =>
        {
            lock (state.Gate)
            {
                var cp = (codigoPostal ?? "").Trim();
                var colonias = state.Seed.Colonias.Where(c => c.CodigoPostal == cp && c.IdPais.ToString() == idPais?.Trim()).ToList();
                return colonias.Count == 0 ? Fail<List<ColoniaRow>>($"No se encontró el código postal {cp}.") : Ok(colonias);
            }
        });

        app.MapPost("Correo", async (HttpRequest req) =>
        {
            var body = await BodyAsync(req);
            lock (state.Gate)
            {
                var client = Long(Text(body, "idUser")) is long u ? ClientOf(state, req, u, Long(Text(body, "idHolder"))) : null;
                if (client == null) return Fail<bool>("No se encontró el cliente.");
                var email = ApiState.NormalizeEmail(Text(body, "email"));
                if (!System.Net.Mail.MailAddress.TryCreate(email, out _)) return Fail<bool>("El correo no es válido.");
                if (state.FindUser(email) is User other && other != client.Value.User
                    || state.Seed.Employees.Any(e => e.User != client.Value.User && string.Equals(e.User.Email, email, StringComparison.OrdinalIgnoreCase)))
                    return Fail<bool>("Ese correo ya está registrado en otra cuenta.");
                client.Value.User.Email = email;
                var token = ApiState.NewToken();
                state.EmailLinks[token] = client.Value.Membership;
                state.Send(email, $"Valida tu correo en {req.Scheme}://{req.Host}{req.PathBase}/ValidarCorreo?token={token}");
                Mark(client.Value.Membership, "validacionCorreoElectronico", 3, "email");
                FinishEnrolment(state, client.Value.Membership);
                return Ok(true);
            }
        });

        // The link of the verification e-mail: opened in a browser, answers plain text.
        app.MapGet("ValidarCorreo", (string? token) =>
        {
            lock (state.Gate)
            {
                if (token == null || !state.EmailLinks.Remove(token, out var membership))
                    return Results.Text("La liga no es válida o ya se usó.", statusCode: 404);
                Mark(membership, "validacionCorreoElectronico", 4, "email");
                return Results.Text("Tu correo quedó validado.");
            }
        });

        app.MapPost("Celular", async (HttpRequest req) =>
        {
            var body = await BodyAsync(req);
            lock (state.Gate)
            {
                var client = Long(Text(body, "idUser")) is long u ? ClientOf(state, req, u, Long(Text(body, "idHolder"))) : null;
                if (client == null) return Fail<string>("No se encontró el cliente.");
                var celular = Text(body, "celular");
                if (!Regex.IsMatch(celular, @"^\d{10}$")) return Fail<string>("El celular debe tener 10 dígitos.");
                var codigo = Random.Shared.Next(1000000).ToString("D6");
                state.PhoneCodes[client.Value.Membership] = (celular, codigo);
                state.Send(celular, $"Tu código de verificación de Belletor es {codigo}.");
                return Ok("Código enviado");
            }
        });

        app.MapPut("Celular", async (HttpRequest req) =>
        {
            var body = await BodyAsync(req);
            lock (state.Gate)
            {
                var client = Long(Text(body, "idUser")) is long u ? ClientOf(state, req, u, Long(Text(body, "idHolder"))) : null;
                if (client == null) return Fail<string>("No se encontró el cliente.");
                if (!state.PhoneCodes.TryGetValue(client.Value.Membership, out var sent) || sent.Celular != Text(body, "celular")
                    || sent.Codigo != Text(body, "codigoOtp"))
                    return Fail<string>("El código no es válido.");
                state.PhoneCodes.Remove(client.Value.Membership);
                (client.Value.Membership.Datos ??= new JsonObject())["telefono"] = sent.Celular;
                Mark(client.Value.Membership, null, 4, "telefono");
                FinishEnrolment(state, client.Value.Membership);
                return Ok("Celular validado");
            }
        });
    }
}
