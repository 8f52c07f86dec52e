/*
 * Byte-sized log thresholds ordered from All at 0 to None at 5.
 */
namespace BestHTTP.Logger
{
    public enum Loglevels : byte
    {
        All,

        Information,

        Warning,

        Error,

        Exception,

        None 
    }
}
