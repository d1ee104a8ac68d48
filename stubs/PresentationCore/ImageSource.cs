// Type-only stand-in for WPF's ImageSource, so that Mono can load the classes implementing ICad.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}
