/*
 * Sets the ad-tracking status text: Clear empties it, OnApproved replaces it with an approval
 * message, and OnFinished adds a completion line.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pririmex.Examples
{
    public class OutputATTLogSample : MonoBehaviour
    {
        [SerializeField]
        private Text _messageText;

        public void Clear()
        {
            _messageText.text = "";
        }

        public void OnApproved()
        {
            _messageText.text = "広告トラッキングが承諾されました";
        }

        public void OnFinished()
        {
            // Appending keeps any earlier approval message above the completion line.
            _messageText.text = _messageText.text + "\n広告トラッキングの処理が全て終了しました";
        }
    }
}
