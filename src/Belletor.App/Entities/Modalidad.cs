/*
 * Mode the app runs in: as a client, or as a promoter registering clients.
 */
namespace Belletor.App.Entities
{
    public enum Modalidad
    {
        Cliente = 1,
        Promotor = 2
    }
}
