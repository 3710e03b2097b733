using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    /// <summary>
    /// Effect that reports pointer presses, moves and releases of the element it is attached to.
    /// The platform effect registered as "Ixsalin.TouchEffect" calls OnTouchAction.
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("Ixsalin.TouchEffect")
        {
        }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
