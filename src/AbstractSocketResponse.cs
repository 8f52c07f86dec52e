/*
 * Base type for socket responses that fill themselves from key-value response data.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractSocketResponse
{
    public abstract void Parse(Dictionary<string,object>pResponseData);
}
