/*
 * Declares an empty class with an empty static constructor.
 */
namespace CalveNor.Shared
{
    public class LinkerPleaseInclude {
        static LinkerPleaseInclude() {
        }
    }
}
