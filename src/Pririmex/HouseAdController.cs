/*
 * Loads the HouseAd scene additively with activation held back until Show releases it; IsValid
 * reports whether that scene is loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pririmex
{
    public class HouseAdController : MonoBehaviour
    {
        private AsyncOperation _async;

        public void LoadAsync(string adId, string storeUrl)
        {
            StartCoroutine(invokeActionOnloadScene("HouseAd", delegate
            {
            }));
        }

        private IEnumerator invokeActionOnloadScene(string sceneName, System.Action onLoad)
        {
            _async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            // With activation off, Unity holds the load short of completion and the operation
            // never reports done, so the yield below waits until Show runs.
            _async.allowSceneActivation = false;
            yield return _async;
            onLoad();
        }

        public void Show()
        {
            // Does nothing if LoadAsync has not run yet.
            if (_async != null)
            {
                Debug.Log("HouseAd Show");
                _async.allowSceneActivation = true;
            }
        }

        public bool IsValid()
        {
            return SceneManager.GetSceneByName("HouseAd").IsValid();
        }

        public void Unload()
        {
        }
    }
}
