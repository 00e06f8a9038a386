using UnityEngine;
using Vectrosity;

/// <summary>
/// Grows or shrinks a ring made by CircleRangeFactory, redrawing it as the radius tweens. The ring
/// is destroyed once shrunk away, when the projectile it is tied to lands, or when its boss is
/// gone.
/// </summary>
public class VectorScaleTween : MonoBehaviour
{
	const float MIN_RADIUS = 0.01f;

	VectorLine line;
	float radius;
	bool shrinking;
	EnemyController boss;
	bool hasBoss;
	BulletController projectile;
	bool projectileDone;

	public void Init(VectorLine _line, float _radius, EnemyController _boss)
	{
		line = _line;
		radius = _radius;
		boss = _boss;
		hasBoss = _boss != null;
	}

	public void TweenRadius(float _toRadius, float _duration)
	{
		// A ring already destroyed (its boss gone) ignores later calls.
		if (this == null) return;

		shrinking = _toRadius <= MIN_RADIUS;
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, SetRadius, radius, _toRadius, _duration);
	}

	public void TweenRadius(float _toRadius, float _duration, BulletController _projectile)
	{
		TweenRadius(_toRadius, _duration);
		if (this != null && _projectile != null)
		{
			projectile = _projectile;
			projectile.OnBulletTweenCompleted += OnBulletTweenCompleted;
		}
	}

	/// <summary>
	/// The ring's points are scaled about its centre to the new radius.
	/// </summary>
	void SetRadius(float _radius)
	{
		Vector3[] points = line.points3;
		float scale = _radius / radius;
		for (int i = 0; i < points.Length; i++)
		{
			points[i] *= scale;
		}
		radius = _radius;
		line.Draw3D();
	}

	void OnBulletTweenCompleted(BulletController _projectile)
	{
		projectileDone = true;
	}

	protected void Update()
	{
		bool shrunk = shrinking && radius <= MIN_RADIUS;
		bool bossGone = hasBoss && (boss == null || boss.IsDead);
		if (line != null && (shrunk || projectileDone || bossGone))
		{
			if (projectile != null)
			{
				projectile.OnBulletTweenCompleted -= OnBulletTweenCompleted;
			}
			LeanTween.cancel(gameObject);
			VectorLine.Destroy(ref line);
		}
	}
}
