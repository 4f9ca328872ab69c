namespace Belletor.App.Entities
{
    /// <summary>
    /// Estado de cada paso de la configuración del cliente (los campos Validacion*).
    /// </summary>
    public enum EstadoConfiguracion
    {
        Requerido = 1,
        NoRequiere = 2,
        EnProceso = 3,
        Validado = 4,
        Incorrecto = 5
    }
}
