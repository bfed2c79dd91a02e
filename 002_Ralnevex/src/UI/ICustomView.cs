/*
 * A view that can be given the value it shows.
 */
namespace Ralnevex.UI
{
    public interface ICustomView<T>
    {
        T Value { get; set; }
    }
}
