/*
 * Chooses and pushes the next enrolment screen after a page reports that it is done, and ends
 * enrolment when no screen is left. SiguientePantalla reads the mode from
 * Entities.Settings.Modalidad and matches the type of the finished page against a fixed order of
 * steps. For the steps after that page, it tests the required-data flags on the configuration in
 * order and pushes the first step whose flag is set, or a fixed fallback when none is. Every page
 * it pushes gets the same configuracion object it received. When the order runs out,
 * FinalizoEnrolamiento reads the configuration saved in _configuracion, then shows an alert, pops
 * to root and sends a MessagingCenter message.
 */
using System;
using System.Threading.Tasks;

namespace Belletor.App.Helpers
{
    /// <summary>
    /// Decides the next enrolment screen from the page just completed and the required-data flags,
    /// using one chain of steps for the promoter mode and another for the client mode.
    /// </summary>
    public class FlujoEnrolamiento
    {
        /// <summary>
        /// Holds the configuration from the latest SiguientePantalla call. Only
        /// FinalizoEnrolamiento reads it, so each call replaces what the finishing step will post
        /// and summarise.
        /// </summary>
        private Entities.ClienteConfiguracion _configuracion;

        /// <summary>
        /// Pushes at most one page per call, or calls FinalizoEnrolamiento instead. Nothing happens
        /// when Modalidad is neither Promotor nor Cliente, or when currentPage matches no branch of
        /// the active mode, such as PasswordPage in promoter mode. The type is compared exactly, so
        /// a page subclass does not match its base page.
        /// </summary>
        public async Task SiguientePantalla(Xamarin.Forms.INavigation navigation, Entities.ClienteConfiguracion configuracion, Type currentPage)
        {
            // Must be assigned before any path reaches FinalizoEnrolamiento, because the promoter
            // ending posts _configuracion.SolicitudCreditoTercerizado and builds its summary from
            // this field.
            _configuracion = configuracion;

            // Promoter order: DatosPersonales, ValidacionDatos, Correo, Celular, INE, Pasaporte,
            // ComprobanteDomicilio, ComprobanteIngresos, Selfie, CreditoTercerizado,
            // SolicitudCredito, then finish. Only the *Promotor flags are read on this path.
            if (Entities.Settings.Modalidad == (int)Entities.Modalidad.Promotor)
            {
                // Personal data leads straight to validation with no flag check, and promoter mode
                // has no password step in between.
                if (currentPage == typeof(Views.Enrolamiento.DatosPersonalesPage))
                {
                    // Each enrolment page that takes an operation is given Operacion.Alta on both
                    // paths, so the whole chain runs in one operation.
                    navigation.PushAsync(new Views.Enrolamiento.ValidacionDatosPage(configuracion, Entities.Operacion.Alta));
                }
                else if (currentPage == typeof(Views.Enrolamiento.ValidacionDatosPage))
                {
                    // Each branch below tests only the flags of the steps that come after the
                    // current page, in the fixed order, and pushes the first step whose flag is
                    // true. For example, with EmailPromotor and TelefonoPromotor false and
                    // INEPromotor true, leaving validation pushes InePage and skips Correo and
                    // Celular.
                    if (configuracion.DatosPersonalesRequeridosHolder.EmailPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.CorreoPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DatosPersonalesRequeridosHolder.TelefonoPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.CelularPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.INEPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.InePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.PasaportePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.PasaportePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfiePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        // No optional promoter flag is set, so validation leads directly to the
                        // loan screen.
                        navigation.PushAsync(new Views.ProductoFinanciero.CreditoTercerizadoPage(configuracion));
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.CorreoPage))
                {
                    // The email flag is not tested again after the email page, so the cascade
                    // starts at the phone step.
                    if (configuracion.DatosPersonalesRequeridosHolder.TelefonoPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.CelularPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.INEPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.InePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.PasaportePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.PasaportePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfiePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        navigation.PushAsync(new Views.ProductoFinanciero.CreditoTercerizadoPage(configuracion));
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.CelularPage))
                {
                    // After the phone page the cascade moves to the documents, beginning with INE.
                    if (configuracion.DocumentacionRequeridaHolder.INEPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.InePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.PasaportePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.PasaportePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfiePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        navigation.PushAsync(new Views.ProductoFinanciero.CreditoTercerizadoPage(configuracion));
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.InePage))
                {
                    // INE and passport are separate flags, so when both are true the user sees
                    // InePage and then PasaportePage. When only INE is true, this branch moves on
                    // to the proof-of-address step.
                    if (configuracion.DocumentacionRequeridaHolder.PasaportePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.PasaportePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfiePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        navigation.PushAsync(new Views.ProductoFinanciero.CreditoTercerizadoPage(configuracion));
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.PasaportePage))
                {
                    // Starts at proof of address. For example, with ComprobanteDomicilioPromotor
                    // false and ComprobanteIngresosPromotor true, ComprobanteIngresosPage comes
                    // next.
                    if (configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfiePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        navigation.PushAsync(new Views.ProductoFinanciero.CreditoTercerizadoPage(configuracion));
                    }

                }
                else if (currentPage == typeof(Views.Enrolamiento.ComprobanteDomicilioPage))
                {
                    // Only the income-proof and selfie flags are left to test after proof of
                    // address.
                    if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosPromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfiePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        navigation.PushAsync(new Views.ProductoFinanciero.CreditoTercerizadoPage(configuracion));
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.ComprobanteIngresosPage))
                {
                    // Selfie is the only optional promoter step left. If its flag is false, the
                    // loan screen follows.
                    if (configuracion.DocumentacionRequeridaHolder.SelfiePromotor)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        navigation.PushAsync(new Views.ProductoFinanciero.CreditoTercerizadoPage(configuracion));
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.SelfiePage))
                {
                    // Selfie is the last optional promoter step, so the loan screen follows with
                    // no check.
                    navigation.PushAsync(new Views.ProductoFinanciero.CreditoTercerizadoPage(configuracion));
                }
                else if (currentPage == typeof(Views.ProductoFinanciero.CreditoTercerizadoPage))
                {
                    // The loan screen always leads to the credit request page, with no flag check.
                    navigation.PushAsync(new Views.Enrolamiento.SolicitudCreditoPage(configuracion, Entities.Operacion.Alta));
                }
                else if (currentPage == typeof(Views.Enrolamiento.SolicitudCreditoPage))
                {
                    // The credit request page is the last promoter screen. FinalizoEnrolamiento
                    // posts the request and pops the stack only if the post succeeds.
                    FinalizoEnrolamiento(navigation);
                }
                else if (currentPage == typeof(Views.Enrolamiento.ContratoPage))
                {
                    // Contrato and Firma are never pushed on the promoter path, yet finishing from
                    // them is still handled in case either page calls in while this mode is
                    // active.
                    FinalizoEnrolamiento(navigation);
                }
                else if (currentPage == typeof(Views.Enrolamiento.FirmaPage))
                {
                    FinalizoEnrolamiento(navigation);
                }
            }
            else if (Entities.Settings.Modalidad == (int)Entities.Modalidad.Cliente)
            {
                // Client mode reads the *Cliente flags only. After the same optional steps as the
                // promoter order, it adds Contrato and Firma and has no loan or credit request
                // screens.
                if (currentPage == typeof(Views.Enrolamiento.DatosPersonalesPage))
                {
                    // Only the client mode includes the password step, which sits between
                    // personal data and validation.
                    navigation.PushAsync(new Views.Enrolamiento.PasswordPage(configuracion, Entities.Operacion.Alta));
                }
                else if (currentPage == typeof(Views.Enrolamiento.PasswordPage))
                {
                    // The password page always leads to validation, with no flag check.
                    navigation.PushAsync(new Views.Enrolamiento.ValidacionDatosPage(configuracion, Entities.Operacion.Alta));
                }
                else if (currentPage == typeof(Views.Enrolamiento.ValidacionDatosPage))
                {
                    // The client cascade continues past Selfie into ContratoCliente and
                    // FirmaDigitalCliente. For example, with every document flag false and
                    // ContratoCliente true, leaving validation pushes ContratoPage.
                    if (configuracion.DatosPersonalesRequeridosHolder.EmailCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.CorreoPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DatosPersonalesRequeridosHolder.TelefonoCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.CelularPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.INECliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.InePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.PasaporteCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.PasaportePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfieCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ContratoCliente)
                    {
                        // ContratoPage is built from the configuration alone, unlike the other
                        // enrolment pages, which also take an Operacion.
                        navigation.PushAsync(new Views.Enrolamiento.ContratoPage(configuracion));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.FirmaDigitalCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.FirmaPage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        // No optional client step is required, so enrolment ends here and no
                        // further page is pushed.
                        FinalizoEnrolamiento(navigation);
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.CorreoPage))
                {
                    // From the email page the client cascade starts at the phone step, because the
                    // email flag has already been acted on.
                    if (configuracion.DatosPersonalesRequeridosHolder.TelefonoCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.CelularPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.INECliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.InePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.PasaporteCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.PasaportePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfieCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ContratoCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ContratoPage(configuracion));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.FirmaDigitalCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.FirmaPage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        FinalizoEnrolamiento(navigation);
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.CelularPage))
                {
                    // After the phone page only document, contract and signature flags are left,
                    // tested in that order.
                    if (configuracion.DocumentacionRequeridaHolder.INECliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.InePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.PasaporteCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.PasaportePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfieCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ContratoCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ContratoPage(configuracion));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.FirmaDigitalCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.FirmaPage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        FinalizoEnrolamiento(navigation);
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.InePage))
                {
                    // From INE the next candidates are passport, proof of address, proof of
                    // income, selfie, contract and signature, and the first one whose flag is true
                    // wins.
                    if (configuracion.DocumentacionRequeridaHolder.PasaporteCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.PasaportePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfieCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ContratoCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ContratoPage(configuracion));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.FirmaDigitalCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.FirmaPage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        FinalizoEnrolamiento(navigation);
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.PasaportePage))
                {
                    // After the passport page the client cascade starts at proof of address.
                    if (configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteDomicilioPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfieCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ContratoCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ContratoPage(configuracion));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.FirmaDigitalCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.FirmaPage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        FinalizoEnrolamiento(navigation);
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.ComprobanteDomicilioPage))
                {
                    // After proof of address, with ComprobanteIngresosCliente and SelfieCliente
                    // false and FirmaDigitalCliente true, the contract step is skipped only if
                    // ContratoCliente is also false. In that case FirmaPage comes next.
                    if (configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ComprobanteIngresosPage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.SelfieCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ContratoCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ContratoPage(configuracion));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.FirmaDigitalCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.FirmaPage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        FinalizoEnrolamiento(navigation);
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.ComprobanteIngresosPage))
                {
                    // From the income page only selfie, contract and signature remain before
                    // finishing.
                    if (configuracion.DocumentacionRequeridaHolder.SelfieCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.SelfiePage(configuracion, Entities.Operacion.Alta));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.ContratoCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ContratoPage(configuracion));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.FirmaDigitalCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.FirmaPage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        FinalizoEnrolamiento(navigation);
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.SelfiePage))
                {
                    // After the selfie only contract and signature remain, and finishing follows
                    // when both flags are false.
                    if (configuracion.DocumentacionRequeridaHolder.ContratoCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.ContratoPage(configuracion));
                    }
                    else if (configuracion.DocumentacionRequeridaHolder.FirmaDigitalCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.FirmaPage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        FinalizoEnrolamiento(navigation);
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.ContratoPage))
                {
                    // Contract and signature have separate flags, so a contract may end enrolment
                    // without a signature step.
                    if (configuracion.DocumentacionRequeridaHolder.FirmaDigitalCliente)
                    {
                        navigation.PushAsync(new Views.Enrolamiento.FirmaPage(configuracion, Entities.Operacion.Alta));
                    }
                    else
                    {
                        FinalizoEnrolamiento(navigation);
                    }
                }
                else if (currentPage == typeof(Views.Enrolamiento.FirmaPage))
                {
                    // Firma is the last Belletor step, so enrolment ends here with no check.
                    FinalizoEnrolamiento(navigation);
                }
            }
        }

        /// <summary>
        /// Ends enrolment. In client mode it announces pending approval. Otherwise it submits the
        /// loan request, and only on success lists the completed steps; in both cases the stack is
        /// then popped to root and a message is sent.
        /// </summary>
        async Task FinalizoEnrolamiento(Xamarin.Forms.INavigation navigation)
        {
            // Reads the mode again instead of taking it as a parameter. SiguientePantalla calls
            // this only under Promotor or Cliente, so the else branch below is the promoter
            // ending.
            if (Entities.Settings.Modalidad == (int)Entities.Modalidad.Cliente)
            {
                // Client mode submits nothing here. The alert is awaited, so the stack is popped
                // only after the user dismisses it.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("¡Felicidades!", " Ya terminaste el registro, en unos momentos recibirás una notificación indicando que has sido aprobado.", "Entendido");
                await navigation.PopToRootAsync();
                // Sent after PopToRootAsync completes, so subscribers to IniciarSesionAutomatico
                // act when the root page is on screen.
                Xamarin.Forms.MessagingCenter.Send(Xamarin.Forms.Application.Current as App, "IniciarSesionAutomatico");
            }
            else
            {
                // The promoter ending submits the loan request collected in the saved
                // configuration before it shows any success message.
                Models.Enrolamiento.CreditoTercerizadoModel model = new Models.Enrolamiento.CreditoTercerizadoModel();
                // Posts the SolicitudCreditoTercerizado taken from _configuracion, which is the
                // configuration from the latest SiguientePantalla call, not necessarily a fresh
                // one.
                var result = await model.PostAsync(_configuracion.SolicitudCreditoTercerizado);

                // On failure, the error description is shown and the method returns early. The
                // navigation stack is left as it is, so the user stays on the page that called in,
                // and no message is sent.
                if (result.Error)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                    return;
                }

                // The summary repeats the promoter order and flags used for navigation, so each
                // optional line appears exactly when its screen was shown. A step added to the
                // navigation also needs a line here.
                string contenidoMensaje = "";
                // Personal data and validation are always shown, because the promoter flow always
                // passes through them.
                contenidoMensaje += "- Datos Personales." + System.Environment.NewLine;
                contenidoMensaje += "- Validacion de Datos." + System.Environment.NewLine;

                // Each flag adds its line independently, in navigation order. For example, with
                // EmailPromotor and INEPromotor true and all other flags false, the list reads
                // Datos Personales, Validacion de Datos, Correo, INE, Datos del Prestamo,
                // Solicitud de Credito.
                if (_configuracion.DatosPersonalesRequeridosHolder.EmailPromotor)
                {
                    contenidoMensaje += "- Correo." + System.Environment.NewLine;
                }

                // The phone line depends only on TelefonoPromotor, which is the same flag that
                // decides whether CelularPage was pushed.
                if (_configuracion.DatosPersonalesRequeridosHolder.TelefonoPromotor)
                {
                    contenidoMensaje += "- Celular." + System.Environment.NewLine;
                }

                // INE and passport appear as separate lines, so both can be listed when both flags
                // are true.
                if (_configuracion.DocumentacionRequeridaHolder.INEPromotor)
                {
                    contenidoMensaje += "- INE." + System.Environment.NewLine;
                }

                if (_configuracion.DocumentacionRequeridaHolder.PasaportePromotor)
                {
                    contenidoMensaje += "- Pasaporte." + System.Environment.NewLine;
                }

                // The proof-of-address line follows the flag that also routes to
                // ComprobanteDomicilioPage.
                if (_configuracion.DocumentacionRequeridaHolder.ComprobanteDomicilioPromotor)
                {
                    contenidoMensaje += "- Comprobante de Domicilio." + System.Environment.NewLine;
                }

                // The proof-of-income line mirrors the flag that routes to
                // ComprobanteIngresosPage.
                if (_configuracion.DocumentacionRequeridaHolder.ComprobanteIngresosPromotor)
                {
                    contenidoMensaje += "- Comprobante de Ingresos." + System.Environment.NewLine;
                }

                // The selfie line is added last among the optional steps, matching the place of
                // the selfie in the promoter order.
                if (_configuracion.DocumentacionRequeridaHolder.SelfiePromotor)
                {
                    contenidoMensaje += "- Selfie." + System.Environment.NewLine;
                }

                // The loan and credit request lines are always added, because every promoter path
                // reaches CreditoTercerizadoPage and then SolicitudCreditoPage before finishing.
                contenidoMensaje += "- Datos del Prestamo." + System.Environment.NewLine;
                contenidoMensaje += "- Solicitud de Credito." + System.Environment.NewLine;

                // The two NewLine values leave a blank line between the heading sentence and the
                // list. Each list entry already ends with its own NewLine.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("¡Felicidades!", " Ya terminaste el registro." + System.Environment.NewLine + System.Environment.NewLine + contenidoMensaje, "Entendido");
                // Pops to root only after a successful post and after the user dismisses the
                // summary alert.
                await navigation.PopToRootAsync();
                // Sent once the stack is back at root, so subscribers to GoToCreditosPendientes
                // start from the root page.
                Xamarin.Forms.MessagingCenter.Send(Xamarin.Forms.Application.Current as App, "GoToCreditosPendientes");
            }
        }
    }
}
