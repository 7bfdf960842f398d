/*
 * Synchronous form of the same suggestion contract; the Obsolete attribute steers users toward the
 * async interface.
 */
using System;
using System.Collections;

namespace caltevia.Common.WPF.Controls.Dev
{
    [Obsolete("Please consider using IAsyncSuggestionProvider!")]
    public interface ISuggestionProvider
    {
        IEnumerable GetSuggestions(string filter);
        object TryResolveToSuggestion(string filter);
    }
}
