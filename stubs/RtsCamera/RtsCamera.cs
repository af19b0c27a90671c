// Stand-in for the RTS Camera package's RtsCamera component, written from this project's callers.
using UnityEngine;

/// <summary>
/// A camera that looks at a point of the ground from Distance away, turned by Rotation (degrees about y)
/// and tilted by Tilt; the point stays inside MinBounds..MaxBounds (x and z). LateUpdate places the object.
/// </summary>
public class RtsCamera : MonoBehaviour
{
    public Vector3 LookAt;
    public Vector3 MinBounds = new Vector3(-1000f, 0f, -1000f);
    public Vector3 MaxBounds = new Vector3(1000f, 0f, 1000f);
    public float Rotation;
    public float Tilt = 45f;
    public float Distance = 40f;

    /// <summary>Moves the look-at point to the position (kept inside the bounds); snap places the camera at once.</summary>
    public void JumpTo(Vector3 position, bool snap)
    {
        LookAt = new Vector3(Mathf.Clamp(position.x, MinBounds.x, MaxBounds.x), position.y,
            Mathf.Clamp(position.z, MinBounds.z, MaxBounds.z));
        if (snap) Place();
    }

    void LateUpdate()
    {
        LookAt = new Vector3(Mathf.Clamp(LookAt.x, MinBounds.x, MaxBounds.x), LookAt.y,
            Mathf.Clamp(LookAt.z, MinBounds.z, MaxBounds.z));
        Place();
    }

    void Place()
    {
        Quaternion rot = Quaternion.Euler(Tilt, Rotation, 0f);
        transform.rotation = rot;
        transform.position = LookAt - rot * Vector3.forward * Distance;
    }
}
