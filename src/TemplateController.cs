/*
 * A lifecycle skeleton whose only behavior is Update calling an optional per-frame delegate, which
 * Start clears.
 */
using UnityEngine;

public class TemplateController : UnityEngine.MonoBehaviour
{
    delegate void UpdateDelegate();
    UpdateDelegate updateDelegate;

    protected void Awake()
    {
    }

    protected void OnBecameInvisible()
    {
    }

    protected void OnBecameVisible()
    {
    }

    protected void OnDestroy()
    {
    }

    protected void OnDisable()
    {
    }

    protected void OnEnable()
    {
    }

    protected void OnGUI()
    {
    }

    protected void Start()
    {
        updateDelegate = null;
    }

    protected void Update()
    {
        // The null check keeps Update a no-op while no delegate is set.
        if (updateDelegate != null) updateDelegate();
    }
}
