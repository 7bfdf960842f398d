/*
 * Awaitable contract for listing suggestions that match a filter string and for resolving a filter
 * to a single suggestion.
 */
using System.Collections;
using System.Threading.Tasks;

namespace caltevia.Common.WPF.Controls.Dev
{
    public interface IAsyncSuggestionProvider
    {
        Task<IEnumerable> GetSuggestions(string filter);
        Task<object> TryResolveToSuggestion(string filter);
    }
}
