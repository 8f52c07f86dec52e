using UnityEngine;

namespace Tellazo.Session
{
    /// <summary>
    /// Empty session that implements ISession.
    /// </summary>
    public class PlayerSession : MonoBehaviour, ISession
    {
        #region METHODS

      

        #endregion

        #region INTERFACE_METHODS
        #endregion

        #region HELPERS_METHODS
        #endregion
    }

}
