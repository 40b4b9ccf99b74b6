// The coin's idle spin: turns the object around an axis each frame.
using UnityEngine;

public class RotateCubeAround : MonoBehaviour
{
    public Vector3 axis_ = Vector3.up;
    public float speed_ = 90f;

    void Update()
    {
        transform.localRotation = transform.localRotation * Quaternion.AngleAxis(speed_ * Time.deltaTime, axis_);
    }
}
