/*
 * On click, empties the log text and then shows the dialog canvas if one is assigned.
 */
using UnityEngine;

namespace Pririmex.Examples
{
    public class ShowATTDialogSample : MonoBehaviour
    {
        [SerializeField]
        private GameObject _attDialogCanvas;

        [SerializeField]
        private OutputATTLogSample _output;

        public void OnClick()
        {
            _output.Clear();
            // Unity's bool conversion is false for unassigned or destroyed objects, so both cases
            // are skipped.
            if (_attDialogCanvas)
            {
                _attDialogCanvas.SetActive(value: true);
            }
        }
    }
}
