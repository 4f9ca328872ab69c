namespace Belletor.App.Entities
{
    /// <summary>
    /// The state of each step of the client's configuration (the Validacion* fields).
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
