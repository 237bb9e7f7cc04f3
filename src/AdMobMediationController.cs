/*
 * Declares a MonoBehaviour that has only an empty parameterless constructor and no behavior.
 */
using UnityEngine;

public class AdMobMediationController : MonoBehaviour
{
    public AdMobMediationController()
    {
    }
}
