// Stand-in for the NGUI library: UIFont, the font asset a UILabel draws with.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
