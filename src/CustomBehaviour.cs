/*
 * MonoBehaviour base that caches its own GameObject and Transform the first time each is read, so
 * later reads skip the lookup.
 */
using UnityEngine;

public class CustomBehaviour : MonoBehaviour
{
    private GameObject mGo;
    private Transform mTrans;

    public GameObject cachedGameObject
    {
        get
        {
            if (mGo == null)
            {
                mGo = gameObject;
            }
            return mGo;
        }
    }

    public Transform cachedTransform
    {
        get
        {
            // Filled lazily, and fetched again whenever Unity's overloaded null check reports the
            // cached reference as gone.
            if (mTrans == null)
            {
                mTrans = GetComponent<Transform>();
            }
            return mTrans;
        }
    }

}
