/*
 * Holds one notification's text, image, date, and a page name with its parameters as strings.
 */
using System;

namespace Belletor.App.Entities
{
    public class Notificaciones
    {
        public long IdNotificacion { get; set; }
        public string Titulo { get; set; }
        public string Descripcion { get; set; }
        public DateTime Fecha { get; set; }
        public string Imagen { get; set; }
        public string PageToOpen { get; set; }
        public string Parameters { get; set; }
        /// <summary>
        /// Slashes take the current culture's date separator.
        /// </summary>
        public string FechaString => Fecha.ToString("dd/MM/yyyy");
    }
}
