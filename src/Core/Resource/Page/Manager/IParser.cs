/*
 * Contract for turning raw text into a string-to-string dictionary.
 */
using System.Collections.Generic;

namespace Core.Resource.Page.Manager
{
    public interface IParser
    {
        IDictionary<string, string> Parse(string txt);
    }
}
