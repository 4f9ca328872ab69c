// Stand-in of the app's server: the endpoints the app's Models call, answered from ApiState.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;

namespace BelletorApi;

/// <summary>The app's common answer, RootObject&lt;T&gt;.</summary>
public record RootObject<T>(T? Result, bool Error, string? ErrorDescription, int TotalPages);

public record LoginRequest(string? User, string? Password, long IdHolder, int IdRole);

public record TokenResult(string AccessToken, DateTime Expires, long IdUser, long IdHolder, string NombreCompleto,
    string Empresa, string Correo, string Banco, string Cuenta, string ProfilePicture, string HolderLogo,
    string ColorPrimario, string ColorSecundario);

public record UserHolder(long IdHolder, string Holder, int IdRole);

public static partial class ApiServer
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>
    /// Starts the server on <paramref name="url"/> (port 0 picks a free one; read it from app.Urls)
    /// with state from <paramref name="seedPath"/> (default: seed.json next to the assembly).
    /// The state is reachable as app.Services.GetRequiredService&lt;ApiState&gt;().
    /// </summary>
    public static async Task<WebApplication> StartAsync(string url, string? seedPath = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseUrls(url);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var state = ApiState.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        builder.Services.AddSingleton(state);
        var app = builder.Build();
        Map(app, state);
        await app.StartAsync();
        return app;
    }

    static IResult Ok<T>(T result, int totalPages = 0) => Results.Json(new RootObject<T>(result, false, null, totalPages));

    static IResult Fail<T>(string description, T? result = default) => Results.Json(new RootObject<T>(result, true, description, 0));

    static string FileUrl(HttpRequest req, string name) =>
        string.IsNullOrWhiteSpace(name) ? "" : $"{req.Scheme}://{req.Host}{req.PathBase}/files/{Uri.EscapeDataString(name)}";

    // Each area of the app maps its endpoints in its own file.
    static partial void MapProducts(WebApplication app, ApiState state);
    static partial void MapPayments(WebApplication app, ApiState state);
    static partial void MapStatement(WebApplication app, ApiState state);
    static partial void MapEnrolment(WebApplication app, ApiState state);
    static partial void MapPromoter(WebApplication app, ApiState state);
    static partial void MapDocuments(WebApplication app, ApiState state);
    static partial void MapOutsourcedCredit(WebApplication app, ApiState state);

    static void Map(WebApplication app, ApiState state)
    {
        MapProducts(app, state);
        MapPayments(app, state);
        MapStatement(app, state);
        MapEnrolment(app, state);
        MapPromoter(app, state);
        MapDocuments(app, state);
        MapOutsourcedCredit(app, state);

        app.MapPost("Authenticate/login", async (HttpRequest req) =>
        {
            LoginRequest? body = null;
            try { body = await req.ReadFromJsonAsync<LoginRequest>(); }
            catch (Exception e) when (e is System.Text.Json.JsonException or InvalidOperationException) { }
            lock (state.Gate)
            {
                var user = state.FindUser(body?.User);
                var holder = body == null ? null : state.FindHolder(body.IdHolder);
                if (body == null || user == null || holder == null || user.Pin != (body.Password ?? "").Trim()
                    || !user.Holders.Any(m => m.IdHolder == holder.Id && m.IdRole == body.IdRole))
                    return Results.Unauthorized();
                var session = new Session(ApiState.NewToken(), user, holder, body.IdRole, DateTime.UtcNow.AddDays(1));
                state.Sessions[session.Token] = session;
                return Results.Json(new TokenResult(session.Token, session.Expires, user.Id, holder.Id, user.NombreCompleto,
                    holder.Name, user.Email, user.Banco, user.Cuenta, FileUrl(req, user.Foto), FileUrl(req, holder.Logo),
                    holder.ColorPrimario, holder.ColorSecundario));
            }
        });

        app.MapPost("Authenticate/logout", (HttpRequest req) =>
        {
            lock (state.Gate)
            {
                var session = state.SessionOf(req);
                if (session == null) return Results.Unauthorized();
                state.Sessions.Remove(session.Token);
                return Ok(true);
            }
        });

        app.MapGet("UserHolders", (string? email) =>
        {
            lock (state.Gate)
            {
                var user = state.FindUser(email);
                if (user == null) return Fail("No se encontró una cuenta con ese correo.", new List<UserHolder>());
                return Ok(user.Holders
                    .Select(m => new UserHolder(m.IdHolder, state.FindHolder(m.IdHolder)?.Name ?? "", m.IdRole))
                    .ToList());
            }
        });

        app.MapPost("RecuperarPassword", (string? correo) =>
        {
            lock (state.Gate)
            {
                var user = state.FindUser(correo);
                if (user == null) return Fail<bool>("No existe una cuenta registrada con ese correo.");
                user.Pin = Random.Shared.Next(10000).ToString("D4");
                state.Send(user.Email, $"Tu nuevo PIN de Belletor es {user.Pin}.");
                return Ok(true);
            }
        });

        app.MapGet("Configuracion", (HttpRequest req, string? idUser, string? idHolder) =>
        {
            lock (state.Gate)
            {
                var session = state.SessionOf(req);
                if (session == null) return Results.Unauthorized();
                if (!long.TryParse(idUser, out var u) || !long.TryParse(idHolder, out var h)
                    || u != session.User.Id || h != session.Holder.Id)
                    return Fail<JsonObject>("La sesión no corresponde al usuario solicitado.");
                var membership = session.User.Holders.FirstOrDefault(m => m.IdHolder == h && m.IdRole == session.IdRole);
                if (membership?.Configuracion == null) return Fail<JsonObject>("No se encontró la configuración del cliente.");
                return Ok(Configuration(state, session.User, membership));
            }
        });

        var contentTypes = new FileExtensionContentTypeProvider();
        app.MapGet("files/{name}", (string name) =>
        {
            lock (state.Gate)
            {
                if (!state.Files.TryGetValue(name, out var bytes)) return Results.NotFound();
                return Results.Bytes(bytes, contentTypes.TryGetContentType(name, out var type) ? type : "application/octet-stream");
            }
        });
    }
}
