/*
 * Contract for objects that build themselves from raw bytes, returning a bool.
 */
namespace Avabel
{
    public interface ICreate
    {
        bool Create(byte[] bytes);
    }
}
