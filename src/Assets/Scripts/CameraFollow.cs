/*
 * Each LateUpdate puts the camera distance behind and height above the static target, facing it.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public static Transform target;
    public float distance, height;

    void LateUpdate()
    {
        transform.position = target.position - target.forward * distance + new Vector3(0, height, 0);
        transform.forward = target.position - transform.position;
    }
}
