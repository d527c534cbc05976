// Stand-in for Append.Blazor.WebShare (not served by NuGet): shares through the browser's
// navigator.share.
using Microsoft.JSInterop;

namespace Append.Blazor.WebShare;

public interface IWebShareService
{
    Task<bool> IsSupportedAsync();
    Task ShareAsync(string title, string text, string url);
}

public class WebShareService(IJSRuntime jsRuntime) : IWebShareService
{
    public async Task<bool> IsSupportedAsync()
    {
        try
        {
            return await jsRuntime.InvokeAsync<bool>("navigator.canShare", new { url = "https://example.org" });
        }
        catch (JSException)
        {
            // Browsers without the Web Share API have no navigator.canShare.
            return false;
        }
    }

    public async Task ShareAsync(string title, string text, string url)
    {
        await jsRuntime.InvokeVoidAsync("navigator.share", new { title, text, url });
    }
}
