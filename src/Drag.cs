using UnityEngine;

/// <summary>
/// Makes its object follow the pointer while the pointer holds it; the scripts destroy it to pin the
/// object where it is.
/// </summary>
public class Drag : MonoBehaviour
{
    private void OnMouseDrag()
    {
        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(point.x, point.y, transform.position.z);
    }
}
