/*
 * The static flag is shared by all instances, so only the first Start sets it and later instances
 * find it already true.
 */
using UnityEngine;

namespace Pririmex
{
    public class CrashlyticsInit : MonoBehaviour
    {
        private static bool _isCrashlyticsInit;

        private void Start()
        {
            if (!_isCrashlyticsInit)
            {
                _isCrashlyticsInit = true;
            }
        }
    }
}
