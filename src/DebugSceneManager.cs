/*
 * Declares a MonoBehaviour that has only an explicit empty constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugSceneManager : MonoBehaviour
{
    public DebugSceneManager()
    {
    }
}
