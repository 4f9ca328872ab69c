/*
 * Whether a screen registers new data or edits data already stored.
 */
namespace Belletor.App.Entities
{
    public enum Operacion
    {
        Alta,
        Edicion
    }
}
