/*
 * Class with no members, holding neither data nor behaviour.
 */
using UnityEngine;
public class LocalGnagsterInfo
{
    
}
