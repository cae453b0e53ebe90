// Stand-in for the FxPro image effect (a camera component): it keeps its enabled state; nothing is rendered.
using UnityEngine;

public class FxPro : MonoBehaviour
{
}
