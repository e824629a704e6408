/*
 * Quality settings kept as static fields, shared without any instance.
 */
using UnityEngine;

public class Options : MonoBehaviour
{
    public static float ropeSimulationQuality;
    public static float bottomCloudQuality;
    public static float topCloudQuality;
}
