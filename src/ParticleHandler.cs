using UnityEngine;

/// <summary>
/// A small sprite emitter: while emitting, each particle flies out from the centre in a random
/// direction and starts again from the centre when its lifetime ends. Disabling hides them.
/// </summary>
public class ParticleHandler : CachedTransformObject
{
	public Transform[] particles;
	public float speed = 200f;
	public float lifeTime = 1f;

	private bool isEmitting;
	private float[] ages;
	private Vector3[] directions;

	public void Emit(bool _emit)
	{
		if(!_emit)
		{
			enabled = false;
			return;
		}
		enabled = true;
		isEmitting = true;
		ages = new float[particles.Length];
		directions = new Vector3[particles.Length];
		// Staggered ages spread the particles over one lifetime, so the stream is even.
		for(int i = 0; i < particles.Length; i++)
		{
			Respawn(i, lifeTime * i / particles.Length);
		}
	}

	private void Respawn(int _index, float _age)
	{
		float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
		ages[_index] = _age;
		directions[_index] = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
		particles[_index].localPosition = directions[_index] * speed * _age;
		particles[_index].gameObject.SetActive(true);
	}

	private void Stop()
	{
		isEmitting = false;
		foreach(Transform particle in particles)
		{
			particle.gameObject.SetActive(false);
		}
	}

	protected void Awake()
	{
		Stop();
	}

	protected void OnDisable()
	{
		Stop();
	}

	protected void Update()
	{
		if(!isEmitting)
		{
			return;
		}
		for(int i = 0; i < particles.Length; i++)
		{
			ages[i] += Time.deltaTime;
			if(ages[i] >= lifeTime)
			{
				Respawn(i, 0f);
			}
			else
			{
				particles[i].localPosition += directions[i] * speed * Time.deltaTime;
			}
		}
	}
}
