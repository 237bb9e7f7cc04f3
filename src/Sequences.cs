/*
 * Builds one DOTween sequence: it moves up while rotating, then squashes in Y, with an X move
 * spanning the whole run, and plays it forward and back twice.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        // The sequence will loop 4 times (2 go + 2 returns)
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMoveY(2, 1));
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        mySequence.Append(target.DOScaleY(0.2f, 1));
        // Duration() is read after the first three calls, so it is 2 s, since the Join overlaps
        // the first 1 s step and the scale adds 1 s more.
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative()); // Using duration since all tweens are on same ease
        mySequence.SetLoops(4, LoopType.Yoyo);
    }
}
