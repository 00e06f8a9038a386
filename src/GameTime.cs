/*
 * Splits a running time in seconds into minutes, seconds within the minute and tenths, recomputing
 * them only when Total changes.
 */
using UnityEngine;

public class GameTime
{
    private float _total;
    public float Total 
    {
        get { return _total; }
        set
        {
            if (_total != value)
            {
                _total = value;
                // Tenths of a second: 75.37 gives 3.
                _tenths = Mathf.FloorToInt(_total % 1 * 10);
                _seconds = Mathf.FloorToInt(_total);
                // 75.37 gives 75 whole seconds and 1 minute, and Seconds then reports 75 % 60 =
                // 15.
                _minutes = Mathf.FloorToInt(_seconds / 60f);
            }
        }
    }

    private int _minutes;
    public int Minutes { get { return _minutes; } }

    private int _seconds;
    public int Seconds 
    { 
        get 
        {
            return _seconds % 60;
        } 
    }

    private int _tenths;
    public int Tenths { get { return _tenths; } }
}
