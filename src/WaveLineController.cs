/*
 * Pools wave-circle markers. Each instance registers itself in a shared static list during Awake
 * and starts disabled, and Spawn hands out the first disabled one after placing it and drawing its
 * Vectrosity circle lines. HP is capped at 2; it plays a tap sound when it falls and fades in a
 * circle sprite once it drops below 2. DecrementCirclePoint shortens the drawn top circle one
 * point at a time. Disabling an instance destroys both lines, so the next draw rebuilds them.
 */
using UnityEngine;
using Vectrosity;

public class WaveLineController : CachedTransformObject
{
	public const int pointAmt = 60;
	public const float _pixelSize = 32;
	public const float radius = 15f;

	public Material material;
	public Material materialHD;
	public Material material_bottom;
	public tk2dSprite waveCircle;
	
	int index;
	VectorLine line;
	VectorLine bottomLine;

    float PixelSize
    {
        get
        {
            if (Instant.IsHD) return _pixelSize * 2;
            return _pixelSize;
        }
    }

    int _hp;
    /// <summary>
    /// Equal values are ignored, and higher values are capped at 2: setting 5 stores 2 and hides
    /// the circle. Dropping from 2 to 1 plays the sound and starts a 0.5 s fade from alpha 0 to 1,
    /// which is skipped if the sprite is already showing.
    /// </summary>
    public int HP
    {
        get
        {
            return _hp;
        }
        set
        {
            if (_hp != value)
            {
                if (value < _hp) MainController.GenericTapSFX(0);
                _hp = value;

                _hp = Mathf.Min(2, _hp);
                if (_hp < 2)
                {
                    if (!waveCircle.gameObject.activeSelf)
                    {
                        Helper.SetActive(waveCircle, true);
                        LeanTween.cancel(waveCircle.gameObject);
                        waveCircle.setColorA(0f);
                        LeanTween.value(waveCircle.gameObject, waveCircle.setColorA, 0f, 1f, .5f);
                    }
                }
                else
                {
                    Helper.SetActive(waveCircle, false);
                }
            }
        }
    }

	/// <summary>
	/// Queues one hidden Wave Circle asset for each enemy spawn with a positive activation delay.
	/// </summary>
	public static void AddAsset()
	{
		EnemySpawn[] spawns = SceneInfoController.EnemySpawns;
		if (spawns != null && spawns.Length > 0)
		{
			foreach (EnemySpawn spawn in spawns)
			{
                if (spawn.activeDelayTime > 0f)
				{
					SceneInfoController.AddGameAssets(new SceneInfoData.GameAsset(){name = "Wave Circle", path = "Misc/", position = Instant.AssetHidePos});
				}
			}
		}
	}
	
	static BetterList<WaveLineController> waveLines;
	public static WaveLineController Spawn(Vector3 _position)
	{
		if (waveLines != null && waveLines.size > 0)
		{
			foreach (WaveLineController line in waveLines)
			{
				if (!line.enabled)
				{
					line.enabled = true;
					line.CachedTransform.position = _position;
					line.DrawWaveLine(radius, Color.white);
                    // Written to the field directly, so resetting to 2 plays no sound and starts
                    // no fade.
                    line._hp = 2;
					return line;
				}
			}
		}
		// Returns null when the list is missing or empty, or when every instance is in use.
		return null;
	}
	
	public int LineSegment
	{
		get
		{
			if (line != null) return line.points3.Length;
			return 0;
		}
	}
	
	public void DecrementCirclePoint()
	{
		if (line != null)
		{
			// Moves the draw end back one point, stopping at 0; only the top line is shortened.
			index--;
		    index = Mathf.Max(0, index);
			line.drawStart = 0;
			line.drawEnd = index;
			line.Draw3D();
		}
	}
	
	public void DrawWaveLine(float _radius, Color _color)
	{
		// Lines are built only when absent, so later calls just move and redraw them without
		// applying the radius or color they are given.
		if (line == null)
		{
			// For radius 15 this gives 45 segments and a line width of 15 / 45 × 32 ≈ 10.67, twice
			// that on HD.
			int segment = Mathf.RoundToInt(_radius) * 3;
			Vector3[] positions = Helper.CirclePositions(Vector3.zero, segment, _radius);
			index = positions.Length - 1;	
			line = new VectorLine("Wave Circle", positions, _color, material, _radius / (float)segment * PixelSize, LineType.Continuous, Joins.Weld);
		}
		line.vectorObject.transform.position = CachedTransform.position;
		line.vectorObject.transform.localScale = new Vector3(1, 1, Const.IsoPercentage);
		line.Draw3D();
		
		if (bottomLine == null)
		{
			int segment = Mathf.RoundToInt(_radius) * 3;
			Vector3[] positions = Helper.CirclePositions(Vector3.zero, segment, _radius);
			// Runs after the top line's setup, so when both lines are created here, index ends one
			// below the top line's last point.
			index = positions.Length - 2;	
			bottomLine = new VectorLine("Wave Circle Bottom", positions, _color, material_bottom, _radius / (float)segment * PixelSize, LineType.Continuous, Joins.Weld);
		}
		Vector3 tempPos = CachedTransform.position;
		// The bottom line sits 0.1 units below the top one.
		tempPos.y -= .1f;
		bottomLine.vectorObject.transform.position = tempPos;
		bottomLine.vectorObject.transform.localScale = new Vector3(1, 1, Const.IsoPercentage);
		bottomLine.Draw3D();
	}
	
	/// <summary>
	/// Nulling both lines makes the next DrawWaveLine rebuild them from scratch.
	/// </summary>
	void CloseLine()
	{
		if (line != null)
		{
			VectorLine.Destroy(ref line);
			line = null;
		}
		if (bottomLine != null)
		{
			VectorLine.Destroy(ref bottomLine);
			bottomLine = null;
		}

        Helper.SetActive(waveCircle, false);
	}
	
	protected void Awake()
	{
		if (waveLines == null) waveLines = new BetterList<WaveLineController>();
		waveLines.Add(this);

        Helper.SetActive(waveCircle, false);
        // The circle sprite is sized for an image radius of 21 and squashed on y by
        // Const.IsoPercentage, like the lines.
        float mul = Helper.SpriteSizeMultiplier(Helper.SpriteSize(waveCircle), Instant.CamOrthoSize, 768f);
        float imgRadius = 21;
        waveCircle.scale = new Vector3(imgRadius * mul, imgRadius * mul * Const.IsoPercentage, 0);
        if (Instant.IsHD) waveCircle.scale *= 2;
		
		enabled = false;
	}
	
	/// <summary>
	/// Destroying any instance clears and drops the shared list, so Spawn returns null until a
	/// later Awake creates the list again.
	/// </summary>
	protected void OnDestroy()
	{
		if (waveLines != null)
		{
			waveLines.Clear();
			waveLines = null;
		}
	}

    protected void OnDisable()
    {
        CloseLine();
    }
}
