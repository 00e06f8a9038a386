/*
 * Runs endless mode on a countdown: each time the timer in Update runs out, the wave count rises.
 * Its setter then sets the next interval and spawns enemies. Intervals shrink step by step down to
 * the minimum, after which the cycle restarts with one more enemy per wave. Spawn names gather
 * into a pool from the scene's wave list, and a name becomes pickable again only once its clone is
 * reported gone. The component starts disabled, and enabling it resets the counters and shows the
 * endless UI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class EndlessModeHandler : Singleton<EndlessModeHandler> 
{
    public const string trigger = "ENDLESS-MODE";
    public const string sepTag = " ENDLESS-";

    private SceneInfoData.EndlessMode _endless;
    private float timer;

    private int decayCount;
    private bool decayIsMax = false;
    private int fullWaveCount = 0;

    private int _waveCount;

    private int _totalScore = 0;
    public int TotalScore { 
        get { return _totalScore; }
        set
        {
            if (_totalScore != value)
            {
                _totalScore = value;
                CachedTransformObject.UI_ENDLESS.UpdateScore(_totalScore);
            }
        }
    }

    private bool tryGetEndless;
    /// <summary>
    /// Reads the scene's endless settings on first use and keeps the result, even null, for every
    /// later call.
    /// </summary>
    private SceneInfoData.EndlessMode Endless { 
        get 
        {
            if (!tryGetEndless)
            {
                _endless = SceneInfoController.endlessMode;
                tryGetEndless = true;
            }
            return _endless; 
        }
    }

    public int WaveCount {
        get { return _waveCount; }
        set
        {
            if (_waveCount != value)
            {
                _waveCount = value;
                CachedTransformObject.UI_ENDLESS.UpdateWaveCount(_waveCount + 1);

                // Waves
                if (decayIsMax)
                {
                    decayCount = 0;
                    fullWaveCount++;
                    decayIsMax = false;
                }
                decayCount++;

                // Interval
                float _intervalCut = 0f;
                if (Endless.intervalDecay > 0 && decayCount >= Endless.intervalDecayCond)
                {
                    // With intervalMax 10, intervalMin 4, intervalDecay 2 and intervalDecayCond 3,
                    // cycleLength is 3 * round(8 / 2) = 12. decayCount 1–3 gives 10 s, 4–6 gives
                    // 8, 7–9 gives 6 and 10–12 gives 4. At 12 the flag is set, so the next wave
                    // restarts at 10 s with fullWaveCount 1.
                    _intervalCut = Mathf.Floor((decayCount - 1) / Endless.intervalDecayCond) * Endless.intervalDecay;

                    float diff = Endless.intervalMax - Endless.intervalMin + Endless.intervalDecay;
                    int totalCount = Mathf.RoundToInt(diff / Endless.intervalDecay);
                    int cycleLength = Endless.intervalDecayCond * totalCount;

                    if (decayCount % cycleLength == 0)
                    {
                        decayIsMax = true;
                    }
                }
                timer = Endless.intervalMax - _intervalCut;
                timer = Mathf.Max(timer, Endless.intervalMin);

                // Enemies
                if (_waveCount < Endless.waves.Length)
                {
                    SceneInfoData.EndlessMode.Wave _hitWave = Endless.waves[_waveCount];
                    // Each listed wave adds to one growing pool. Past the last listed wave, the
                    // pool stays as it is.
                    Helper.AddRange<string>(waveSpawns, _hitWave.spawns);
                }

                BetterList<string> _availableToSpawn = new BetterList<string>();
                Helper.AddRangeQuick<string>(_availableToSpawn, waveSpawns);
                foreach (string alreadySpawned in spawnedList)
                {
                    // Only one copy is removed per clone still alive, so a name listed twice in
                    // the pool can have two live clones.
                    Helper.RemoveOnce<string>(_availableToSpawn, alreadySpawned);
                }

                if (_availableToSpawn.size <= 0)
                {
                    Debug.Log("No enemySpawn available.");
                    return;
                }

                // Picks fullWaveCount + 1 pool entries without replacement, or fewer if the pool
                // runs out.
                for (int i = fullWaveCount + 1; i > 0; i--)
                {
                    if (_availableToSpawn.size <= 0)
                    {
                        break;
                    }

                    int _pickedIndex = UnityEngine.Random.Range(0, _availableToSpawn.size);
                    string _pickedSpawnName = _availableToSpawn[_pickedIndex];

                    // Clone the spawn, then modify the spawn name
                    EnemySpawn spawnData =
                        HAKGERSoft.HCloner.DeepCopy<EnemySpawn>(SceneInfoController.GetEnemySpawn(_pickedSpawnName));
                    // A spawn named A, picked at wave 5 with fullWaveCount 1, becomes "A
                    // ENDLESS-5_1".
                    spawnData.name = spawnData.name + sepTag + _waveCount + "_" + fullWaveCount;

                    PathPointController.SpawnEnemyOne(spawnData, true);
                    AddToSpawnedList(_pickedSpawnName, spawnData.name);
                    _availableToSpawn.RemoveAt(_pickedIndex);
                }
            }
        }
    }

    private BetterList<string> waveSpawns = new BetterList<string>();
    private BetterList<string> spawnedList = new BetterList<string>();
    private BetterList<string> spawnedListWithTag = new BetterList<string>();

    public void RemoveFromSpawnedList(string _spawnName)
    {
        // The two lists stay index-aligned, so the tagged name's position also finds its base
        // name. Unknown names are ignored.
        int _index = spawnedListWithTag.IndexOf(_spawnName);
        if (_index < 0)
        {
            return;
        }

        spawnedList.RemoveAt(_index);
        spawnedListWithTag.RemoveAt(_index);
    }

    private void AddToSpawnedList(string _spawnName, string _withTag)
    {
        spawnedList.Add(_spawnName);
        spawnedListWithTag.Add(_withTag);
    }

    protected void Awake()
    {
        UnityEngine.Random.seed = Instant.RandomSeed;
        enabled = false;
    }

    protected void OnDisable()
    {
        CachedTransformObject.UI_ENDLESS.enabled = false;
    }

    protected void OnEnable()
    {
        _waveCount = -1;
        fullWaveCount = 0;
        decayCount = 0;
        decayIsMax = false;

        _totalScore = -1;
        // _totalScore is forced to -1 first, so that setting 0 counts as a change and reaches the
        // UI.
        TotalScore = 0;
        CachedTransformObject.UI_ENDLESS.enabled = true;
    }

    protected void Update()
    {
        if (!GameController.GameStarted)
        {
            return;
        }

        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            WaveCount++;
        }
    }
}
