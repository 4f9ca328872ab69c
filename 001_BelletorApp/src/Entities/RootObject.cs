namespace Belletor.App.Entities
{
    /// <summary>
    /// Respuesta común del servidor: el resultado, o el error con su descripción.
    /// </summary>
    public class RootObject<T>
    {
        public T Result { get; set; }
        public bool Error { get; set; }
        public string ErrorDescription { get; set; }
        public int TotalPages { get; set; }
    }
}
