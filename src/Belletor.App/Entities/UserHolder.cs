namespace Belletor.App.Entities
{
    /// <summary>
    /// A holder that an e-mail belongs to, with the role the user has in it.
    /// </summary>
    public class UserHolder
    {
        public long IdHolder { get; set; }
        public string Holder { get; set; }
        public int IdRole { get; set; }
    }
}
