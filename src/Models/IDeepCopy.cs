/*
 * Contract for a DeepCopy that returns a new instance of T; T is limited to reference types.
 */
namespace Platform.Nemesis.DAL.Models
{
    public interface IDeepCopy<T> where T : class
    {
        T DeepCopy();
    }
}
