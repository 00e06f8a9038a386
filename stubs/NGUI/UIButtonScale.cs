// Stand-in for the NGUI library: UIButtonScale, the component that scales a button when pressed (held as a field only).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
