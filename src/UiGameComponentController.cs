using UnityEngine;

/// <summary>
/// The in-game HUD part that the summon buttons belong to.
/// </summary>
public class UiGameComponentController : MonoBehaviour
{
}
