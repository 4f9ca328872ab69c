namespace Belletor.App.Entities
{
    /// <summary>
    /// Un holder al que pertenece un correo, con el rol que el usuario tiene en él.
    /// </summary>
    public class UserHolder
    {
        public long IdHolder { get; set; }
        public string Holder { get; set; }
        public int IdRole { get; set; }
    }
}
