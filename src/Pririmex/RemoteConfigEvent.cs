/*
 * Serializable string event, so listeners can be assigned in the Inspector.
 */
using UnityEngine.Events;

namespace Pririmex
{
    [System.Serializable]
    public class RemoteConfigEvent : UnityEvent<string>
    {
    }
}
