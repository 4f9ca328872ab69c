/*
 * Each value is read from and written to Xamarin.Essentials Preferences on every access, and no
 * copy is kept in memory. A set is therefore seen by the next get anywhere in the app, and the
 * data outlive a restart. The key of each entry is the property's own name through nameof, so
 * renaming a property leaves its stored value under the old key, and the getter returns the
 * default until the value is set again.
 */
using System;
using Xamarin.Essentials;

namespace Belletor.App.Entities
{
    /// <summary>
    /// Session and app data, kept in the device's preferences so that they survive a restart.
    /// </summary>
    public static class Settings
    {
        public static string ApiUri { get => Preferences.Get(nameof(ApiUri), string.Empty); set => Preferences.Set(nameof(ApiUri), value); }
        public static string Ambiente { get => Preferences.Get(nameof(Ambiente), string.Empty); set => Preferences.Set(nameof(Ambiente), value); }
        public static string DeviceId { get => Preferences.Get(nameof(DeviceId), string.Empty); set => Preferences.Set(nameof(DeviceId), value); }
        public static int Aplicacion { get => Preferences.Get(nameof(Aplicacion), 0); set => Preferences.Set(nameof(Aplicacion), value); }
        /// <summary>
        /// Stored as an int rather than the enum; callers compare it with (int)Modalidad.Promotor,
        /// and an unset value reads as Cliente.
        /// </summary>
        public static int Modalidad { get => Preferences.Get(nameof(Modalidad), (int)Entities.Modalidad.Cliente); set => Preferences.Set(nameof(Modalidad), value); }
        /// <summary>
        /// False until set, so a fresh install reads as logged out.
        /// </summary>
        public static bool Logeado { get => Preferences.Get(nameof(Logeado), false); set => Preferences.Set(nameof(Logeado), value); }
        public static string Token { get => Preferences.Get(nameof(Token), string.Empty); set => Preferences.Set(nameof(Token), value); }
        /// <summary>
        /// Reads as DateTime.MinValue while nothing has been stored.
        /// </summary>
        public static DateTime FechaExpiracionToken { get => Preferences.Get(nameof(FechaExpiracionToken), DateTime.MinValue); set => Preferences.Set(nameof(FechaExpiracionToken), value); }
        public static string User { get => Preferences.Get(nameof(User), string.Empty); set => Preferences.Set(nameof(User), value); }
        public static string Password { get => Preferences.Get(nameof(Password), string.Empty); set => Preferences.Set(nameof(Password), value); }
        /// <summary>
        /// Kept as text with "0" as the default. View models turn it into a number with int.Parse
        /// or long.Parse, so before any log-in they get 0, and a stored value that is not a number
        /// makes that parse throw.
        /// </summary>
        public static string IdUser { get => Preferences.Get(nameof(IdUser), "0"); set => Preferences.Set(nameof(IdUser), value); }
        /// <summary>
        /// Same "0" default as IdUser.
        /// </summary>
        public static string IdHolder { get => Preferences.Get(nameof(IdHolder), "0"); set => Preferences.Set(nameof(IdHolder), value); }
        public static string NombreUser { get => Preferences.Get(nameof(NombreUser), string.Empty); set => Preferences.Set(nameof(NombreUser), value); }
        public static string Empresa { get => Preferences.Get(nameof(Empresa), string.Empty); set => Preferences.Set(nameof(Empresa), value); }
        public static string Banco { get => Preferences.Get(nameof(Banco), string.Empty); set => Preferences.Set(nameof(Banco), value); }
        public static string Cuenta { get => Preferences.Get(nameof(Cuenta), string.Empty); set => Preferences.Set(nameof(Cuenta), value); }
        public static string Correo { get => Preferences.Get(nameof(Correo), string.Empty); set => Preferences.Set(nameof(Correo), value); }
        public static string ProfilePicture { get => Preferences.Get(nameof(ProfilePicture), string.Empty); set => Preferences.Set(nameof(ProfilePicture), value); }
        public static string Logo { get => Preferences.Get(nameof(Logo), string.Empty); set => Preferences.Set(nameof(Logo), value); }
        public static string ColorPrimario { get => Preferences.Get(nameof(ColorPrimario), string.Empty); set => Preferences.Set(nameof(ColorPrimario), value); }
        public static string ColorSecundario { get => Preferences.Get(nameof(ColorSecundario), string.Empty); set => Preferences.Set(nameof(ColorSecundario), value); }
        public static string Platform { get => Preferences.Get(nameof(Platform), string.Empty); set => Preferences.Set(nameof(Platform), value); }
        public static string RegistrationId { get => Preferences.Get(nameof(RegistrationId), string.Empty); set => Preferences.Set(nameof(RegistrationId), value); }
    }
}
