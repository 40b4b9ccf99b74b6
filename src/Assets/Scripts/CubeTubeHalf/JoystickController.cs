// The half-tube cube's joystick input slot (not used by the game).
using UnityEngine;

namespace CubeTubeHalf
{
    /// <summary>
    /// Has no members; attaching it adds no behaviour.
    /// </summary>
    public class JoystickController : MonoBehaviour { }
}
