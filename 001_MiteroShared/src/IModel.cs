/*
 * Contract for items that expose a writable unsigned 64-bit Id and a Title.
 */
namespace Mitero.Shared
{
    public interface IModel
    {
        ulong Id { get; set; }
        string Title { get; set; }
    }
}
