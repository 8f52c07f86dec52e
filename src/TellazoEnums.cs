/// <summary>
/// Declares no members; it holds no values and defines no enums.
/// </summary>
public class TellazoEnums
{
    
}
