// Replacement of the Standard Assets image effects the game toggles: plain components, nothing is rendered.
using UnityEngine;

public class FastBloom : MonoBehaviour
{
}

public class DepthOfFieldScatter : MonoBehaviour
{
}
