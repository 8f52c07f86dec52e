/*
 * Drives the Animator on the first child through the Walk, Shoot and Die flags and two pairs of
 * direction floats. Move records the direction walked, so Idle can face the character the way it
 * last moved. SetGangsterSide sets the facing without walking. Start must run before the other
 * calls, because it fetches the Animator.
 */
using UnityEngine;

public class GangsterController : MonoBehaviour
{
    Animator _animator;

    /// <summary>
    /// The last facing, pushed into LastDirectionX/Y by Idle and SetGangsterSide; it starts as (0,
    /// 1).
    /// </summary>
    float _lastDirX;
    float _lastDirY;
    

    void Start()
    {
        _animator = transform.GetChild(0).GetComponent<Animator>();
        var isenemy = transform.GetComponentInParent<IGangster>().IsEnenmy;

        _lastDirX = 0;
        _lastDirY = 1;

        Idle();
    }

    public float GetAnimatorValue(string key)
    {
        return _animator.GetFloat(key);
    }

    public float GetDirectionXValue()
    {
        return _animator.GetFloat("DirectionX");
    }

    public float GetDirectionYValue()
    {
        return _animator.GetFloat("DirectionY");

    }

    /// <summary>
    /// Clears each action flag that is set, then restores the stored facing. After Move(1, 0), Idle
    /// faces (1, 0).
    /// </summary>
    public void Idle()
    {
        if (_animator.GetBool("Walk"))
            _animator.SetBool("Walk", false);

        if (_animator.GetBool("Die"))
            _animator.SetBool("Die", false);

        if (_animator.GetBool("Shoot"))
            _animator.SetBool("Shoot", false);

        _animator.SetFloat("LastDirectionX", _lastDirX);
        _animator.SetFloat("LastDirectionY", _lastDirY);
    }

    /// <summary>
    /// Only the stored values change here; LastDirectionX/Y reach the Animator at the next Idle or
    /// SetGangsterSide.
    /// </summary>
    public void Move(float pDirX, float pDirY)
    {
        _animator.SetBool("Walk", true);

        _animator.SetFloat("DirectionX", pDirX);
        _animator.SetFloat("DirectionY", pDirY);

        _lastDirX = pDirX;
        _lastDirY = pDirY;
    }

    public void Shoot()
    {
        _animator.SetBool("Shoot", true);
    }

    public void Die()
    {
        _animator.SetBool("Die", true);
    }

    /// <summary>
    /// Writes the same facing to both parameter pairs, so idle and walking states agree.
    /// </summary>
    public void SetGangsterSide(float pDx, float pDy)
    {
        _lastDirX = pDx;
        _lastDirY = pDy;

        _animator.SetFloat("LastDirectionX", _lastDirX);
        _animator.SetFloat("LastDirectionY", _lastDirY);

        _animator.SetFloat("DirectionX", _lastDirX);
        _animator.SetFloat("DirectionY", _lastDirY);
    }
}
