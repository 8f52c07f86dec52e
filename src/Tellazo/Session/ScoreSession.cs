using UnityEngine;

namespace Tellazo.Session
{
    /// <summary>
    /// Empty session that implements ISession.
    /// </summary>
    public class ScoreSession : MonoBehaviour, ISession
    {
        #region METHODS

       

        #endregion

        #region INTERFACE_METHODS
        #endregion

        #region HELPERS_METHODS
        #endregion
    }

}
