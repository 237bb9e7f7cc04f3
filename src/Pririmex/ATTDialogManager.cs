/*
 * ShowTrackingRequestDialog plays a button sound, hides the dialog and sets a flag that makes
 * Update destroy the object on the next frame. Destruction by any route runs OnDestroy, which
 * raises OnFinished and sets isFinish.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Pririmex
{
    public class ATTDialogManager : MonoBehaviour
    {
        private const string ANALYTICS_ATT_DIALOG_IMPRESSION = "att_dialog_impression";

        private const string ANALYTICS_ATT_DIALOG_APPROVED = "att_dialog_approved";

        private const string ANALYTICS_ATT_DIALOG_REJECTED = "att_dialog_rejected";

        [SerializeField]
        private bool _isDebugForceShow;

        public UnityEvent OnApproved;

        public UnityEvent OnFinished;

        [SerializeField]
        private GameObject _dialog;

        /// <summary>
        /// Set only by ShowTrackingRequestDialog and never cleared; Update waits for it before
        /// destroying the object.
        /// </summary>
        private bool _isTrackingRequested;

        public bool isFinish;

        private void Awake()
        {
            Object.Destroy(base.gameObject);
        }

        private void Update()
        {
            if (!_isTrackingRequested)
            {
                return;
            }
            Object.Destroy(base.gameObject);
        }

        public void ShowTrackingRequestDialog()
        {
            UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.BUTTON_OK);
            _isTrackingRequested = true;
            _dialog.SetActive(false);
        }

        private void SendLogEvent(string name)
        {
            Debug.Log("ATTDialogManager::SendLogEvent EventName=" + name);
        }

        private void EventApproved()
        {
            OnApproved?.Invoke();
        }

        /// <summary>
        /// Listeners run before isFinish is set, so a listener that reads isFinish during the
        /// callback still sees false.
        /// </summary>
        private void EventFinish()
        {
            OnFinished?.Invoke();
            isFinish = true;
        }

        public void OnDestroy()
        {
            EventFinish();
        }
    }
}
