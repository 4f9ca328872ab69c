// Tests: a pre-loaded employee's self-enrolment from the home page's REGÍSTRATE, step by step.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Belletor.App.Entities;
using BelletorApi;
using Xunit;

namespace Belletor.Tests
{
    /// <summary>
    /// Drives the app through a Session with text commands such as tap, type, pick, date, check and
    /// sign, and after each step of self-enrolment checks both the rendered screen text and the
    /// server's seeded records. The private helpers chain into longer runs: Lookup opens the
    /// personal data for an RFC, ToEmail and ToIne accept the seeded data and go on to the e-mail
    /// and INE pages, and ToContract takes every photo up to the contract. Each test starts and
    /// disposes its own session, and Enrolling reads back a seeded employee's membership so the
    /// test can check what the steps stored.
    /// </summary>
    public class EnrolmentTests
    {
        // Pedro's seeded data is complete; María lacks her CURP, address and birth date; Sofía's documents are a passport and a
        // proof of income, with no signature.
        const string Pedro = "GOPP920315HM4", Maria = "RUSM950822KL7", Sofia = "TOVS900101AB3";

        /// <summary>
        /// Types into the element that is `after` places past the one Session.Number finds for the
        /// label. The default 1 reaches the field that follows a caption, while 0 aims at the
        /// matching element itself, as the RFC and login fields are typed.
        /// </summary>
        internal static void Type(Session s, string label, string text, int after = 1) => s.Run($"type {s.Number(label) + after} {text}");

        /// <summary>
        /// Opens registration from the home page, enters the RFC and searches. A known RFC lands on
        /// the personal-data page, while an unknown one raises an alert that the test must dismiss
        /// with ok before typing again.
        /// </summary>
        static void Lookup(Session s, string rfc)
        {
            s.Run($"tap {s.Number("REGÍSTRATE")}");
            Type(s, "Ingresa tu R.F.C.", rfc, 0);
            s.Run($"tap {s.Number("Buscar")}");
        }

        /// <summary>
        /// The page checks the length before it compares the two values, so a short pair and a
        /// mismatched pair give different alerts, as the PIN test shows.
        /// </summary>
        static void SetPin(Session s, string pin, string confirm)
        {
            Type(s, "Elige un PIN", pin);
            Type(s, "Confirma el PIN", confirm);
            s.Run($"tap {s.Number("Siguiente")}");
        }

        /// <summary>
        /// A valid pair puts a message with a verification link last in Server.Outbox, and the page
        /// stays where it is until Siguiente is tapped.
        /// </summary>
        internal static void SetEmail(Session s, string email, string confirm)
        {
            Type(s, "Ingresa tu correo", email);
            Type(s, "Confirma tu correo", confirm);
            s.Run($"tap {s.Number("Enviar correo")}");
        }

        /// <summary>Pedro's run up to the e-mail page, accepting his seeded data.</summary>
        static void ToEmail(Session s)
        {
            // Sí accepts Pedro's complete seeded data as it is, so nothing is typed before the PIN
            // page.
            Lookup(s, Pedro);
            s.Run($"tap {s.Number("button: Sí")}");
            SetPin(s, "2468", "2468");
            // This Siguiente leaves the data-validation page that follows the PIN page.
            s.Run($"tap {s.Number("Siguiente")}");
        }

        internal static void Tap(Session s, string text) => s.Run($"tap {s.Number(text)}");

        /// <summary>An employee's run from REGÍSTRATE to the INE page, accepting the seeded data.</summary>
        static void ToIne(Session s, string rfc, string email)
        {
            Lookup(s, rfc);
            Tap(s, "button: Sí");
            SetPin(s, "2468", "2468");
            Tap(s, "Siguiente");
            // The e-mail only has to be sent here, not verified, for Siguiente to go on to the
            // phone page.
            SetEmail(s, email, email);
            Tap(s, "Siguiente");
            Type(s, "Ingresa tu número", "5512340000");
            Tap(s, "Enviar código");
            // The SMS code is the six digits just before the final period of the last outbox
            // message, so a message ending in "... 123456." gives 123456.
            Type(s, "Ingresa el código", Regex.Match(s.Server.Outbox.Last(), @"(\d{6})\.$").Groups[1].Value);
            Tap(s, "Siguiente");
        }

        /// <summary>Takes the picture that this placeholder shows (on the INE page, through its camera page).</summary>
        internal static void Photo(Session s, string placeholder)
        {
            Tap(s, placeholder);
            // When the tap opened the INE camera page, its Tomar foto button takes the picture;
            // other placeholders need only the tap.
            if (s.Screen.Contains("(IneCameraPage)")) Tap(s, "Tomar foto");
        }

        /// <summary>Both INE sides, then each document page up to the contract.</summary>
        static void ToContract(Session s)
        {
            Photo(s, "(ine.png)");
            Photo(s, "(ine_back.png)");
            // This loops because the document pages between the INE and the contract differ by
            // employee: Pedro gets a proof-of-address page, while Sofía gets passport,
            // proof-of-income and selfie pages. Each page gets its photo when it shows the camera
            // placeholder, then Siguiente.
            while (!s.Screen.Contains("(ContratoPage)"))
            {
                if (s.Screen.Contains("(camera.png)")) Photo(s, "(camera.png)");
                Tap(s, "Siguiente");
            }
        }

        /// <summary>
        /// Single throws unless exactly one seeded employee has that user id. The tests use 201 for
        /// Pedro, 202 for María and 203 for Sofía.
        /// </summary>
        static Membership Enrolling(Session s, long idUser) => s.Server.Seed.Employees.Single(e => e.User.Id == idUser).Membership;

        [Fact]
        public async Task RfcLookupOpensThePersonalDataAndAnUnknownRfcAlerts()
        {
            await using var session = await Session.StartAsync();

            // An RFC missing from the seed gives an alert that names it. After ok, the same field
            // is retyped with Pedro's RFC and the search is run again.
            Lookup(session, "XAXX010101000");
            Assert.Contains("No se encontró un empleado con el RFC XAXX010101000.", session.Screen);
            session.Run("ok");
            Type(session, "Ingresa tu R.F.C.", Pedro, 0);
            session.Run($"tap {session.Number("Buscar")}");

            Assert.Contains("(DatosPersonalesPage)", session.Screen);
            // The CURP entry shows Pedro's full 18-character CURP, and because his period is
            // Quincenal the second pay-day picker is shown too.
            Assert.Contains("entry \"\": \"GOPP920315HDFNRD09\"", session.Screen);
            Assert.Contains("combo: Quincenal", session.Screen);
            Assert.Contains("Día de Pago 2", session.Screen);
        }

        [Fact]
        public async Task PersonalDataWithTheSecondPayDayOnlyForItsPeriodsAndAFullCurp()
        {
            await using var session = await Session.StartAsync();
            Lookup(session, Maria);
            Assert.Contains("combo: Semanal", session.Screen);
            // María's weekly period has a single pay day, so the second picker is absent until the
            // period changes.
            Assert.DoesNotContain("Día de Pago 2", session.Screen);

            // Choosing the second period option brings up Día de Pago 2. Each picker is the
            // element just after its caption, hence the + 1.
            session.Run($"pick {session.Number("combo: Semanal")} 2");
            session.Run($"pick {session.Number("Día de Pago") + 1} 15");
            session.Run($"pick {session.Number("Día de Pago 2") + 1} 15");
            // No only brings up a support pop-up with a phone number. The test types on the same
            // page without running ok.
            session.Run($"tap {session.Number("button: No")}");
            Assert.Contains("pop-up: Soporte", session.Screen);
            Assert.Contains("comunicarte a soporte al 5555550101", session.Screen);
            // A 17-character CURP is refused. The next one, one digit longer, has the 18
            // characters that the page accepts.
            Type(session, "CURP", "RUSM950822MPLZNR0");
            session.Run($"tap {session.Number("button: Sí")}");
            Assert.Contains("El CURP no es valido", session.Screen);
            session.Run("ok");
            Type(session, "CURP", "RUSM950822MPLZNR04");
            session.Run($"tap {session.Number("button: Sí")}");

            Assert.Contains("(PasswordPage)", session.Screen);
            // María's membership now holds the typed CURP, the second pay day and a
            // validacionDatosPersonales setting of 3.
            var membership = Enrolling(session, 202);
            Assert.Equal("RUSM950822MPLZNR04", membership.Datos["curp"].ToString());
            Assert.Equal("30", membership.Datos["diaPago2"].ToString());
            Assert.Equal(3, (int)membership.Configuracion["validacionDatosPersonales"]);
        }

        [Fact]
        public async Task PinMustBeFourDigitsTwiceAndIsKeptForTheLogin()
        {
            await using var session = await Session.StartAsync();
            Lookup(session, Pedro);
            session.Run($"tap {session.Number("button: Sí")}");

            // A two-digit PIN fails the length check before the two values are compared.
            SetPin(session, "24", "24");
            Assert.Contains("Los 4 dígitos son requeridos.", session.Screen);
            session.Run("ok");
            SetPin(session, "2468", "2469");
            Assert.Contains("El PIN y la confirmación del PIN no coinciden.", session.Screen);
            session.Run("ok");
            // Only the confirmation is retyped, because the PIN field still holds 2468 from the
            // last SetPin.
            Type(session, "Confirma el PIN", "2468");
            session.Run($"tap {session.Number("Siguiente")}");

            Assert.Contains("(ValidacionDatosPage)", session.Screen);
            // The PIN is kept twice: on the phone in Settings.Password, and on the server as the
            // seeded user's Pin.
            Assert.Equal("2468", Settings.Password);
            Assert.Equal("2468", session.Server.Seed.Employees.Single(e => e.User.Id == 201).User.Pin);
        }

        [Fact]
        public async Task AddressFromThePostalCodeAndAnAdultBirthDate()
        {
            await using var session = await Session.StartAsync();
            Lookup(session, Maria);
            Type(session, "CURP", "RUSM950822MPLZNR04");
            session.Run($"tap {session.Number("button: Sí")}");
            SetPin(session, "1357", "1357");

            // Typing the postal code alone runs the lookup. An unknown code alerts, while a known
            // one fills the state entry and the colony list.
            Type(session, "Código Postal", "99999");
            Assert.Contains("No se encontró el código postal 99999.", session.Screen);
            session.Run("ok");
            Type(session, "Código Postal", "72000");
            Assert.Contains("entry \"\": \"Puebla\"", session.Screen);
            // The second colony option is stored as idCatColonia 3, which is asserted below.
            session.Run($"pick {session.Number("combo: Selecciona -- 1) Centro")} 2");
            session.Run($"pick {session.Number("Sexo") + 1} 2");
            Type(session, "Calle", "Reforma");
            Type(session, "Número Exterior", "15");
            session.Run($"tap {session.Number("Siguiente")}");
            // While the birth date is empty, Siguiente lists it as missing. A date that makes her
            // a minor is refused next, and only her own birth date goes through.
            Assert.Contains("Faltan datos: Fecha de Nacimiento.", session.Screen);
            session.Run("ok");
            session.Run($"date {session.Number("Fecha de Nacimiento") + 1} 2015-01-01");
            session.Run($"tap {session.Number("Siguiente")}");
            Assert.Contains("Debes ser mayor de edad", session.Screen);
            session.Run("ok");
            session.Run($"date {session.Number("Fecha de Nacimiento") + 1} 1995-08-22");
            session.Run($"tap {session.Number("Siguiente")}");

            Assert.Contains("(CorreoPage)", session.Screen);
            var datos = Enrolling(session, 202).Datos;
            Assert.Equal("3", datos["idCatColonia"].ToString());
            // StartsWith leaves room for anything stored after the date in that text.
            Assert.StartsWith("1995-08-22", datos["fechaNacimiento"].ToString());
        }

        [Fact]
        public async Task EmailMustMatchAndGetsAVerificationLink()
        {
            await using var session = await Session.StartAsync();
            ToEmail(session);

            // "pedro" fails the format check even though both fields match, so format is checked
            // on its own, before the two values are compared.
            SetEmail(session, "pedro", "pedro");
            Assert.Contains("El correo no tiene el formato correcto", session.Screen);
            session.Run("ok");
            SetEmail(session, "pedro@belletor.test", "pedro@belletor.tes");
            Assert.Contains("Los correos no coinciden", session.Screen);
            session.Run("ok");
            Type(session, "Confirma tu correo", "pedro@belletor.test");
            session.Run($"tap {session.Number("Enviar correo")}");
            // The page stays with a notice that the e-mail must be validated. Meanwhile, the last
            // outbox message carries the address and a ValidarCorreo token link.
            Assert.Contains("El correo tiene que ser validado", session.Screen);
            Assert.Matches("pedro@belletor.test.*/ValidarCorreo\\?token=", session.Server.Outbox.Last());
            session.Run($"tap {session.Number("Siguiente")}");

            Assert.Contains("(CelularPage)", session.Screen);
            // Settings.Correo already holds the address although the link was never followed.
            Assert.Equal("pedro@belletor.test", Settings.Correo);
        }

        [Fact]
        public async Task PhoneCodeFromTheSmsOpensTheFirstDocumentAndAWrongOneStays()
        {
            await using var session = await Session.StartAsync();
            ToEmail(session);
            SetEmail(session, "pedro@belletor.test", "pedro@belletor.test");
            session.Run($"tap {session.Number("Siguiente")}");

            Type(session, "Ingresa tu número", "5512340000");
            session.Run($"tap {session.Number("Enviar código")}");
            var code = Regex.Match(session.Server.Outbox.Last(), @"\d{6}\.$").Value.TrimEnd('.');
            // Picks a code sure to differ from the real one: 000001 only when the real code is
            // 000000, and 000000 otherwise.
            Type(session, "Ingresa el código", code == "000000" ? "000001" : "000000");
            session.Run($"tap {session.Number("Siguiente")}");
            Assert.Contains("El código no es válido.", session.Screen);
            session.Run("ok");
            // A wrong code keeps the phone page open, and the right one is typed into the same
            // field.
            Assert.Contains("(CelularPage)", session.Screen);
            Type(session, "Ingresa el código", code);
            session.Run($"tap {session.Number("Siguiente")}");

            Assert.Contains("(InePage)", session.Screen);
            // The phone number is stored in Pedro's membership data.
            Assert.Equal("5512340000", Enrolling(session, 201).Datos["telefono"].ToString());
        }

        [Fact]
        public async Task InePhotosOfBothSidesShowAndArePosted()
        {
            await using var session = await Session.StartAsync();
            ToIne(session, Pedro, "pedro@belletor.test");

            // Siguiente before any photo gives an alert asking for both sides.
            Tap(session, "Siguiente");
            Assert.Contains("Debes tomar una foto de ambos lados de tu INE", session.Screen);
            session.Run("ok");
            Photo(session, "(ine.png)");
            Photo(session, "(ine_back.png)");
            // After both photos the screen lists two tappable pictures.
            Assert.Equal(2, Regex.Matches(session.Screen, @"tap: .*\(picture\)").Count);
            Tap(session, "Siguiente");

            Assert.Contains("(ComprobanteDomicilioPage)", session.Screen);
            var membership = Enrolling(session, 201);
            // Documents are keyed by membership and kind, and the back side is stored as a .jpg.
            Assert.EndsWith(".jpg", session.Server.Documents[(membership, "ineBack")]);
            Assert.Equal(3, (int)membership.Configuracion["validacionIne"]);
        }

        [Fact]
        public async Task DocumentPhotosArePostedAndRefusedWithoutOne()
        {
            await using var session = await Session.StartAsync();
            ToIne(session, Sofia, "sofia@prinotec.test");
            Photo(session, "(ine.png)");
            Photo(session, "(ine_back.png)");
            Tap(session, "Siguiente");

            // Sofía's first document page after the INE is the passport page, not the
            // proof-of-address page that Pedro gets.
            Assert.Contains("(PasaportePage)", session.Screen);
            Tap(session, "Siguiente");
            Assert.Contains("Debes tomar una foto de tu pasaporte para continuar.", session.Screen);
            session.Run("ok");
            // On each page a photo makes a picture appear, and Siguiente then moves to the page
            // named here, with the selfie page last before the contract.
            foreach (var next in new[] { "(ComprobanteIngresosPage)", "(SelfiePage)", "(ContratoPage)" })
            {
                Photo(session, "(camera.png)");
                Assert.Contains("(picture)", session.Screen);
                Tap(session, "Siguiente");
                Assert.Contains(next, session.Screen);
            }

            var membership = Enrolling(session, 203);
            Assert.All(new[] { "pasaporte", "comprobanteIngresos", "selfie" }, kind => Assert.Contains((membership, kind), session.Server.Documents.Keys));
            // The selfie's stored path also becomes the user's Foto.
            Assert.Equal(session.Server.Documents[(membership, "selfie")], session.Server.Seed.Employees.Single(e => e.User.Id == 203).User.Foto);
        }

        [Fact]
        public async Task ContractShowsItsDocumentsAndGoesOnOnceAllAreAccepted()
        {
            await using var session = await Session.StartAsync();
            ToIne(session, Pedro, "pedro@belletor.test");
            ToContract(session);

            // The contract text names both the company and the enrolling employee.
            Assert.Contains("web: Contrato de adelanto de nómina Contrato que celebran Industrias Belletor y Pedro González Pérez", session.Screen);
            Tap(session, "tap: Aviso de Privacidad");
            Assert.Contains("pop-up: Aviso de Privaciadad", session.Screen);
            // The privacy-notice pop-up quotes the e-mail registered earlier in the run.
            Assert.Contains("escriba desde pedro@belletor.test", session.Screen);
            session.Run("back");
            Tap(session, "tap: Términos y Condiciones");
            Assert.Contains("web: Términos y Condiciones Pedro González Pérez usa los servicios de Industrias Belletor", session.Screen);
            session.Run("back");
            // Siguiente stays hidden until all three boxes are ticked. Each check command targets
            // the element just before its caption, hence the - 1.
            Assert.DoesNotContain("Siguiente", session.Screen);
            session.Run($"check {session.Number("Aceptar Contrato") - 1}");
            session.Run($"check {session.Number("Aceptar Aviso") - 1}");
            Assert.DoesNotContain("Siguiente", session.Screen);
            session.Run($"check {session.Number("Aceptar Términos") - 1}");
            // Unticking one box leaves the others ticked.
            session.Run($"check {session.Number("Aceptar Aviso") - 1}");
            Assert.DoesNotContain("Siguiente", session.Screen);
            // Ticking Aviso again completes the set, so Siguiente appears.
            session.Run($"check {session.Number("Aceptar Aviso") - 1}");
            Tap(session, "Siguiente");

            Assert.Contains("(FirmaPage)", session.Screen);
        }

        [Fact]
        public async Task SignaturePostsItsPictureWithTheLocationAndIp()
        {
            await using var session = await Session.StartAsync();
            ToIne(session, Pedro, "pedro@belletor.test");
            ToContract(session);
            session.Run($"check {session.Number("Aceptar Todo") - 1}");
            Tap(session, "Siguiente");

            Tap(session, "Guardar");
            // Saving an empty pad only alerts, and the page stays open for signing.
            Assert.Contains("No ha ingresado su firma.", session.Screen);
            session.Run("ok");
            // The sign command draws on the pad, so the next Guardar has a picture to post.
            session.Run($"sign {session.Number("signature pad")}");
            Tap(session, "Guardar");

            Assert.Contains("-- alert: ¡Felicidades!", session.Screen);
            var membership = Enrolling(session, 201);
            Assert.EndsWith(".png", session.Server.Documents[(membership, "firma")]);
            var (latitude, longitude, ip) = session.Server.Signatures[membership];
            // The location matches the default that Geolocation.GetLocationAsync returns when
            // BELLETOR_LOCATION is unset, and the server keeps it as text.
            Assert.Equal(("19.4326", "-99.1332"), (latitude, longitude));
            Assert.NotEmpty(ip);
        }

        [Fact]
        public async Task FinishLogsTheNewUserInWithTheRegisteredEmailAndPin()
        {
            await using var session = await Session.StartAsync();
            ToIne(session, Sofia, "sofia@prinotec.test");
            ToContract(session);
            session.Run($"check {session.Number("Aceptar Todo") - 1}");
            // Sofía's contract page leads straight to the end of registration instead of the
            // signature page, since her seeded documents have no signature.
            Tap(session, "Siguiente");
            Assert.Contains("Ya terminaste el registro", session.Screen);
            session.Run("ok");

            // Finishing leaves her signed in on the Inicio tab.
            Assert.Contains("tab: Inicio (current)", session.Screen);
            Tap(session, "tab: Ajustes");
            Assert.Contains("tap: INE | En proceso", session.Screen);
            // The server user found by the registered e-mail has the PIN chosen during enrolment.
            Assert.Equal("2468", session.Server.FindUser("sofia@prinotec.test").Pin);
            // After a restart the stored session still opens the tabs, and Ajustes lists her
            // passport as in process.
            session.Restart();
            Tap(session, "tab: Ajustes");
            Assert.Contains("tap: Pasaporte | En proceso", session.Screen);
        }

        [Fact]
        public async Task AjustesEditsPutTheirPageAndTheNewPinLogsIn()
        {
            await using var session = await Session.StartAsync();
            // Signs in as the seeded client through the login form, typing each field by its own
            // label (offset 0).
            Tap(session, "INICIAR SESIÓN");
            Type(session, "Correo Electrónico", "cliente@belletor.test", 0);
            Type(session, "Pin de seguridad", "1234", 0);
            Tap(session, "button: INICIAR SESIÓN");
            Tap(session, "tab: Ajustes");

            Tap(session, "Datos Personales");
            // Saving a new daily salary turns Datos Personales from Validado, as the login test
            // sees it, to En proceso.
            Type(session, "Sueldo Diario", "650");
            Tap(session, "Guardar");
            Assert.Contains("La información se guardó correctamente.", session.Screen);
            session.Run("ok");
            session.Run("back");
            Assert.Contains("tap: Datos Personales | En proceso", session.Screen);
            Tap(session, "INE");
            // ok dismisses an alert that comes up when the INE page opens.
            session.Run("ok");
            // Photo taps the first element whose text contains "tap: (http", which is a picture
            // loaded from a web address, and retakes it.
            Photo(session, "tap: (http");
            Tap(session, "Guardar");
            Assert.Contains("La foto se guardo correctamente", session.Screen);
            session.Run("ok");
            session.Run("back");
            Assert.Contains("tap: INE | En proceso", session.Screen);
            // An edit with no new photo sends nothing.
            Tap(session, "Comprobante de Domicilio");
            Tap(session, "Guardar");
            Assert.Contains("Debes tomar una foto de tu comprobante de domicilio para continuar.", session.Screen);
            session.Run("ok");
            session.Run("back");
            // Because nothing was sent, the proof of address keeps its Validado status.
            Assert.Contains("tap: Comprobante de Domicilio | Validado", session.Screen);
            Tap(session, "Cambiar Contraseña");
            Type(session, "Elige un PIN", "9753");
            Type(session, "Confirma el PIN", "9753");
            Tap(session, "Guardar");
            session.Run("ok");
            // Signs out after the PIN change, so the next login has to use the new PIN.
            Tap(session, "CERRAR SESIÓN");
            session.Run("ok");

            Tap(session, "INICIAR SESIÓN");
            Type(session, "Correo Electrónico", "cliente@belletor.test", 0);
            Type(session, "Pin de seguridad", "9753", 0);
            Tap(session, "button: INICIAR SESIÓN");
            Assert.Contains("tab: Inicio (current)", session.Screen);
        }
    }
}
