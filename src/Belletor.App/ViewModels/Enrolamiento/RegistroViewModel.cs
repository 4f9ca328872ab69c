/*
 * Looks up the RFC entered by the user and, on success, opens the personal-data page for a new
 * enrolment (Operacion.Alta). The service called depends on Settings.Modalidad. Client mode uses
 * RegistroModel and passes its result straight on. Any other mode uses the outsourced-credit
 * lookup and copies its result into a ClienteConfiguracion. On failure, either branch shows the
 * service's error text in an alert.
 */
using System;
using Belletor.App.Entities;
using Belletor.App.Models;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Enrolamiento;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento
{
	public class RegistroViewModel : BaseViewModel
	{
		string rfc;
		public string Rfc { get { return rfc; } set { if (rfc != value) { rfc = value; OnPropertyChanged(nameof(Rfc)); } } }

		/// <summary>
		/// Set once by the constructor and written onto each successful lookup result, so the next
		/// page receives the mode this view model was created with.
		/// </summary>
		Modalidad modalidad;

		bool hasNavigationBar;
		public bool HasNavigationBar { get { return hasNavigationBar; } set { hasNavigationBar = value; OnPropertyChanged(nameof(HasNavigationBar)); } }

		public Command BuscarCommand { get; set; }

		public RegistroViewModel(INavigation navigation, Modalidad modalidad)
		{
			this.Navigation = navigation;
			this.modalidad = modalidad;

			// The bar is shown in every mode except Promotor. It is read from Settings only at
			// construction.
			HasNavigationBar = (Settings.Modalidad != (int)Modalidad.Promotor);

			BuscarCommand = new Command(BuscarClicked);
		}

		/// <summary>
		/// Rfc is sent as it stands, with no trimming or empty check here; an empty value reaches
		/// the service unchanged.
		/// </summary>
		async void BuscarClicked(object obj)
		{
			IsBusy = true;

			if (Settings.Modalidad == (int)Modalidad.Cliente)
			{
				RegistroModel registroModel = new RegistroModel();

				var result = await registroModel.GetBusquedaRfcRegistoAsync(Rfc);

				// The alert or navigation is posted to the main thread because the await before it
				// may resume on another thread.
				Device.BeginInvokeOnMainThread(async () =>
				{
					if (result.Error)
					{
						await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
					}
					else
					{
						result.Result.Modalidad = modalidad;
						await Navigation.PushAsync(new DatosPersonalesPage(result.Result, Operacion.Alta));
					}
				});
			}
			else
			{
				BusquedaRfcCreditoTercerizadoModel busquedaCreditoTercerizadoModel = new BusquedaRfcCreditoTercerizadoModel();

				var result = await busquedaCreditoTercerizadoModel.GetAsync(Rfc);

				Device.BeginInvokeOnMainThread(async () =>
				{
					if (result.Error)
					{
						await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
					}
					else
					{
						result.Result.Modalidad = modalidad;

						var creditoClienteConfiguracion = result.Result;

						// The fields are copied one by one. The five required-data fields map from
						// the Pf-suffixed source properties to the Holder-suffixed ones. Modalidad
						// here already holds the value written two statements above.
						var clienteConfiguracion = new ClienteConfiguracion()
						{
							IdHolder = creditoClienteConfiguracion.IdHolder,
							IdUser = creditoClienteConfiguracion.IdUser,
							Nombre = creditoClienteConfiguracion.Nombre,
							Email = creditoClienteConfiguracion.Email,
							Modalidad = creditoClienteConfiguracion.Modalidad,
							ValidacionSelfie = creditoClienteConfiguracion.ValidacionSelfie,
							ValidacionComprobanteDomicilio = creditoClienteConfiguracion.ValidacionComprobanteDomicilio,
							ValidacionComprobanteIngresos = creditoClienteConfiguracion.ValidacionComprobanteIngresos,
							ValidacionContrato = creditoClienteConfiguracion.ValidacionContrato,
							ValidacionCorreoElectronico = creditoClienteConfiguracion.ValidacionCorreoElectronico,
							ValidacionDatos = creditoClienteConfiguracion.ValidacionDatos,
							ValidacionDatosPersonales = creditoClienteConfiguracion.ValidacionDatosPersonales,
							ValidacionFirma = creditoClienteConfiguracion.ValidacionFirma,
							ValidacionIne = creditoClienteConfiguracion.ValidacionIne,
							ValidacionPasaporte = creditoClienteConfiguracion.ValidacionPasaporte,
							DatosValidados = creditoClienteConfiguracion.DatosValidados,
							DatosValidadosObservaciones = creditoClienteConfiguracion.DatosValidadosObservaciones,

							DatosFinancierosRequeridosHolder = creditoClienteConfiguracion.DatosFinancierosRequeridosPf,
							DatosLaboralesRequeridosHolder = creditoClienteConfiguracion.DatosLaboralesRequeridosPf,
							DatosPersonalesRequeridosHolder = creditoClienteConfiguracion.DatosPersonalesRequeridosPf,
							DocumentacionRequeridaHolder = creditoClienteConfiguracion.DocumentacionRequeridaPf,
							IngresosRequeridosHolder = creditoClienteConfiguracion.IngresosRequeridosPf
						};

						await Navigation.PushAsync(new DatosPersonalesPage(clienteConfiguracion, Operacion.Alta));
					}
				});
			}

			// This runs once the work is posted to the main thread, so the alert or push may still
			// be pending when busy clears.
			IsBusy = false;
		}
	}
}
