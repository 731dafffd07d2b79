using UnityEngine;

/// <summary>
/// Angles are degrees per frame, so rotation speed follows the frame rate.
/// </summary>
public class RotatingObject : MonoBehaviour
{
    public int x;
    public int y;
    public int z;

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(x, y, z));
    }
}
