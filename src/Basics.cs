/*
 * Initializes DOTween with errors-only logging, then runs two identical looping moves: one through
 * the DOMove shortcut and one through DOTween.To with getter and setter lambdas. SetRelative makes
 * (-2, 2, 0) an offset from each cube's start, and SetLoops(-1, Yoyo) goes back and forth forever.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    void Start()
    {
        // Basic initialization (RECOMMENDED; otherwise it will be automatically initialized with default options on first tween creation)
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // Use Tweeners
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        // Skip our shortcuts and create tweeners directly (the following tween is exactly the same as the one above but without shortcuts)
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
