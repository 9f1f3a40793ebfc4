/*
 * Animation kinds a behavior can choose from; None is first, so it is the default zero value.
 */
using Plugin.DeviceInfo;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Behavior
{
    public enum AnimationType
    {
        None,
        Fade,
        FlipHorizontal,
        FlipVertical,
        Rotate,
        Scale,
        Shake
    }
}
