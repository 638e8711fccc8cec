/*
 * Stretches the vignette mesh once at start so that its screen footprint, plus screenOffset,
 * matches the screen size.
 */
using UnityEngine;

public class VignetingBorder : MonoBehaviour
{
    public float screenOffset;
    
    void Start()
    {
        MeshRenderer mesh = GetComponentInChildren<MeshRenderer>();
        Camera camera = transform.parent.GetComponentInChildren<Camera>();

        Vector3 minScreenPoint = camera.WorldToScreenPoint(mesh.bounds.min);
        Vector3 maxScreenPoint = camera.WorldToScreenPoint(mesh.bounds.max);

        // With a 1280 px wide screen, a mesh spanning 640 px and offset 0, newXScale is 2 and
        // local X doubles. The Z scale follows the screen height.
        float newXScale = Screen.width / ((maxScreenPoint.x - minScreenPoint.x) + screenOffset);
        float newZScale = Screen.height / ((maxScreenPoint.y - minScreenPoint.y) + screenOffset);

        transform.localScale = new Vector3(transform.localScale.x * newXScale, transform.localScale.y, transform.localScale.z * newZScale);
    }
}
