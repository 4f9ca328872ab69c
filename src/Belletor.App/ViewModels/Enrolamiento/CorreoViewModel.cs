/*
 * Backs the email step of enrolment. It picks its labels and title from Settings.Modalidad and the
 * operation, preloads the address when editing, and shows any reviewer remark on the email.
 * EnviarClicked checks that both fields are filled in, that each parses as a MailAddress and that
 * they match ignoring case, and then posts the address through CorreoModel. A successful post
 * shows a check mark. ContinuarClicked hands control to FlujoEnrolamiento to choose the next page,
 * and AtrasClicked pops this page.
 */
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Enrolamiento;
using System;
using System.Net.Mail;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento {
  public class CorreoViewModel : BaseViewModel {
    #region Propiedades

    private ClienteConfiguracion configuracion;
    private Operacion operacion;
    private string correo;
    private string confirmcorreo;
    /// <summary>
    /// Starts false and becomes true only after a successful post; nothing in this class sets it
    /// back to false.
    /// </summary>
    private bool isVisibleCorrect;
    private string observaciones;
    private bool hasObservaciones;

    private string ingresaCorreoLabel;
    private string confirmaCorreoLabel;
    public string IngresaCorreoLabel { get { return ingresaCorreoLabel; } set { ingresaCorreoLabel = value; OnPropertyChanged("IngresaCorreoLabel"); } }
    public string ConfirmaCorreoLabel { get { return confirmaCorreoLabel; } set { confirmaCorreoLabel = value; OnPropertyChanged("ConfirmaCorreoLabel"); } }

    public string Correo {
      get { return correo; }
      set { correo = value; OnPropertyChanged("Correo"); }
    }
    public string ConfirmCorreo {
      get { return confirmcorreo; }
      set { confirmcorreo = value; OnPropertyChanged("ConfirmCorreo"); }
    }
    public ClienteConfiguracion Configuracion {
      get { return configuracion; }
      set { configuracion = value; OnPropertyChanged("Configuracion"); }
    }
    public bool IsVisibleCorrect {
      get { return isVisibleCorrect; }
      set { isVisibleCorrect = value; OnPropertyChanged("IsVisibleCorrect"); }
    }
    public Operacion Operacion {
      get { return operacion; }
      set { operacion = value; OnPropertyChanged("Operacion"); }
    }
    public string Observaciones { get { return observaciones; } set { observaciones = value; OnPropertyChanged("Observaciones"); } }
    public bool HasObservaciones { get { return hasObservaciones; } set { hasObservaciones = value; OnPropertyChanged("HasObservaciones"); } }

    public Command EnviarCommand { get; set; }
    public Command AtrasCommand { get; set; }
    public Command ContinuarCommand { get; set; }
    #endregion

    #region Constructor
    /// <summary>
    /// GetObservaciones and the Edicion preload both read Configuracion, so it is assigned before
    /// them. SetTitle needs only Settings and the argument. In Edicion, Cliente mode fills both
    /// fields from Settings.Correo and Promotor mode fills them from Configuracion.Email; Alta
    /// leaves them empty.
    /// </summary>
    public CorreoViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion) {

      SetTitle(operacion);

      // Promotor wording speaks to an operator entering someone else's address; every other mode
      // uses the second person.
      if (Settings.Modalidad == (int)Modalidad.Promotor) {
        IngresaCorreoLabel = "Ingresa el correo electrónico";
        ConfirmaCorreoLabel = "Confirma el correo electrónico";
      } else {
        IngresaCorreoLabel = "Ingresa tu correo electrónico";
        ConfirmaCorreoLabel = "Confirma tu correo electrónico";
      }

      this.Navigation = navigation;
      Configuracion = configuracion;
      AtrasCommand = new Command(AtrasClicked);
      ContinuarCommand = new Command(ContinuarClicked);
      EnviarCommand = new Command(EnviarClicked);
      Operacion = operacion;
      IsVisibleCorrect = false;

      GetObservaciones();

      if (operacion == Operacion.Edicion && Settings.Modalidad == (int)Modalidad.Cliente) {
        Correo = Settings.Correo;
        ConfirmCorreo = Settings.Correo;
      }

      if(operacion == Operacion.Edicion && Settings.Modalidad == (int)Modalidad.Promotor) {
        Correo = Configuracion.Email; 
        ConfirmCorreo = Configuracion.Email;
      }
    }

    #endregion

    #region Metodos
    /// <summary>
    /// Each check shows an alert, clears IsBusy and returns before anything is sent. The checks run
    /// in this order: Correo present, Correo format, ConfirmCorreo present, ConfirmCorreo format,
    /// then match.
    /// </summary>
    private async void EnviarClicked(object obj) {

      IsBusy = true;

      if (string.IsNullOrWhiteSpace(Correo)) {
        await App.Current.MainPage.DisplayAlert("Error", "El correo es requerido", "Ok");
        IsBusy = false;
        return;
      }


      try {
        // The MailAddress is built only so that its parser throws FormatException on a bad
        // address; the object is discarded. For example, "ana.example.com", which has no @, ends
        // here.
        MailAddress m = new MailAddress(Correo);
      } catch (FormatException) {
        await App.Current.MainPage.DisplayAlert("Error", "El correo no tiene el formato correcto", "Ok");
        IsBusy = false;
        return;
      }


      if (string.IsNullOrWhiteSpace(ConfirmCorreo)) {
        await App.Current.MainPage.DisplayAlert("Error", "El correo de confirmación es requerido", "Ok");
        IsBusy = false;
        return;
      }
      try {
        MailAddress m = new MailAddress(ConfirmCorreo);
      } catch (FormatException) {
        await App.Current.MainPage.DisplayAlert("Error", "El correo de confirmación no tiene el formato correcto", "Ok");
        IsBusy = false;
        return;
      }

      if (Correo.ToLower() != ConfirmCorreo.ToLower()) {
        await App.Current.MainPage.DisplayAlert("Error", "Los correos no coinciden", "OK");
        IsBusy = false;
        return;
      }

      CorreoModel model = new CorreoModel();
      var result = await model.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, Correo);
      // The result is handled on the main thread because it touches the UI. This callback is not
      // awaited, so IsBusy can turn false before the alert or the check mark appears.
      Device.BeginInvokeOnMainThread(async () => {
        if (result.Error) {
          await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
        } else {
          IsVisibleCorrect = true;
          // Settings.Correo is written only in Alta. In Edicion it keeps its earlier value, which
          // is what the Cliente preload reads the next time.
          if (operacion == Operacion.Alta) {
            Settings.Correo = Correo;
          }
        }
      });

      IsBusy = false;

    }

    private async void ContinuarClicked(object obj) {
      IsBusy = true;
      FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
      // FlujoEnrolamiento chooses the next page from configuracion with CorreoPage as the current
      // page. Nothing here looks at IsVisibleCorrect first.
      flujoEnrolamiento.SiguientePantalla(this.Navigation,configuracion, typeof(CorreoPage));
      IsBusy = false;
    }

    private async void AtrasClicked(object obj) {
      await Navigation.PopAsync();
    }

    /// <summary>
    /// Produces an HTML fragment from the reviewer note on the email. A blank or whitespace note
    /// leaves Observaciones empty and HasObservaciones false.
    /// </summary>
    private async void GetObservaciones() {
      Observaciones = string.Empty;
      Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.Email)
                    ? string.Empty
                    : "<strong>Correo Electronico:</strong> " + Configuracion.DatosValidadosObservaciones.Email + "<br/>";
      HasObservaciones = !string.IsNullOrEmpty(Observaciones);
    }

    /// <summary>
    /// Promotor mode gets "Registrar Cliente" in Alta. Cliente mode in Alta gets a sign-up title
    /// that names the app from Settings.Aplicacion. Any other operation gets "Correo Electrónico".
    /// </summary>
    private void SetTitle(Operacion operacion) {
      if (Settings.Modalidad == (int)Modalidad.Promotor) {
        if (operacion == Operacion.Alta) {
          Title = "Registrar Cliente";
        } else {
          Title = "Correo Electrónico";
        }
      } else {
        if (operacion == Operacion.Alta) {
          if(Settings.Aplicacion == Aplicacion.Belletor) {
            Title = "Regístrate en Belletor";
          } else {
            Title = "Regístrate en PrinoTec";
          }
        } else {
          Title = "Correo Electrónico";
        }
      }
    }


    #endregion
  }
}
