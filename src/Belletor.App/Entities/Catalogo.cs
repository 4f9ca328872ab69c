namespace Belletor.App.Entities
{
    /// <summary>
    /// Int constants compared against Settings.Aplicacion to pick the brand the app shows.
    /// </summary>
    public class Aplicacion
    {
        public const int Belletor = 1;
        public const int PrinoTec = 2;
    }
    
    public class Catalogo
    {
        public long Id { get; set; }
        public string Nombre { get; set; }
    }

    /// <summary>
    /// Like Catalogo, but with a string Id instead of a long.
    /// </summary>
    public class CatalogoCompany
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
    }
}
