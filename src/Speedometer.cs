/*
 * Turns the needle around Z between minZ and maxZ in proportion to percentage, which GenericHud
 * writes every frame.
 */
using UnityEngine;

public class Speedometer : MonoBehaviour
{
    public Transform needleAxis;
    public float minZ;
    public float maxZ;
    public float percentage;

    void Awake()
    {
        // Starts at minZ and keeps the current X and Y angles.
        this.needleAxis.rotation = Quaternion.Euler(new Vector3(this.needleAxis.transform.rotation.eulerAngles.x, this.needleAxis.transform.rotation.eulerAngles.y, minZ));
    }

    void Update()
    {
        // Linear mapping: with minZ 90, maxZ -90 and percentage 0.5, range is -180 and valueRange
        // -90, so the needle sits at 0. Percentages outside 0 to 1 are not clamped.
        float range = maxZ - minZ;
        float valueRange = range * this.percentage;
        float needleZ = minZ + valueRange;
        Vector3 value = new Vector3(this.needleAxis.transform.rotation.eulerAngles.x, this.needleAxis.transform.rotation.eulerAngles.y, needleZ);
        this.needleAxis.transform.rotation = Quaternion.Euler(value);
    }
}
