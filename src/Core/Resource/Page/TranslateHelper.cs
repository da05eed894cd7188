/*
 * Exposes Default, a Language loaded once from the English resource when the type is first used.
 */
using Core.Resource.Page.Manager;

namespace Core.Resource.Page
{
    public class TranslateHelper
    {
        public TranslateHelper()
        {
        }

        public static Language Default { get; } = Language.FromResource(Locale.English);
    }
}
