/*
 * Callback signature that takes a string-to-string dictionary and returns nothing.
 */
using System.Collections.Generic;

namespace ElnoBex.Delegates
{
    public delegate void DictionarySSDelegate(Dictionary<string, string> d);
}
