// Stand-in for Rg.Plugins.Popup (not the real package): PopupPage and PopupNavigation with its own stack,
// shown by the console host above the pages.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : Xamarin.Forms.ContentPage { }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<Pages.PopupPage> PopupStack { get; }
        Task PushAsync(Pages.PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static Contracts.IPopupNavigation Instance { get; } = new Yigin();

        sealed class Yigin : Contracts.IPopupNavigation
        {
            readonly List<Pages.PopupPage> yigin = new List<Pages.PopupPage>();

            public IReadOnlyList<Pages.PopupPage> PopupStack { get { return yigin; } }

            public Task PushAsync(Pages.PopupPage page, bool animate = true)
            {
                yigin.Add(page);
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                // On an empty stack this stub does nothing, whereas Rg.Plugins.Popup throws. The
                // animate argument is ignored, and the returned task is already complete.
                if (yigin.Count > 0) yigin.RemoveAt(yigin.Count - 1);
                return Task.CompletedTask;
            }
        }
    }
}
