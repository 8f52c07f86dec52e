/*
 * Wraps one serialized particle system: Start stops it, PlayParticleEffect plays it and activates
 * its GameObject, and StopParticleEffect stops it.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParticleEffectHandler : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem _spawnParticle;

	public ParticleEffectHandler()
	{
	}

	private void Start()
	{
		this._spawnParticle.Stop();
	}

	public void PlayParticleEffect(bool isEnemy)
	{
		this._spawnParticle.Play();
		ParticleSystem.MainModule main = this._spawnParticle.main;
		this._spawnParticle.gameObject.SetActive(true);
	}

	public void StopParticleEffect()
	{
		this._spawnParticle.Stop();
	}
}
