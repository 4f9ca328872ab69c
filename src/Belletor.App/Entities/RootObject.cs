namespace Belletor.App.Entities
{
    /// <summary>
    /// The server's common answer: the result, or the error with its description.
    /// </summary>
    public class RootObject<T>
    {
        public T Result { get; set; }
        public bool Error { get; set; }
        public string ErrorDescription { get; set; }
        public int TotalPages { get; set; }
    }
}
