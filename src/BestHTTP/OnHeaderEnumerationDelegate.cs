/*
 * Callback invoked for each header name with the list of its values.
 */
namespace BestHTTP
{
    using System.Collections.Generic;

    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);
}
