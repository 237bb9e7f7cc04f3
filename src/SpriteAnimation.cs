/*
 * Plays a sprite animation on its GameObject through SpriteManager, storing the state each call
 * returns; nothing runs until InitializeAnim, and Pause also resets the animation.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
  private SpriteManager.AnimationLocalData animData;
  private bool isInitialized = false;
  private bool isPause = false;

  bool IsSprite = true;

  void Update()
  {
    if (isInitialized && !isPause)
    {
      animData = SpriteManager.instance.Animate(gameObject, animData, IsSprite);
    }
  }
  public void InitializeAnim( string animName, bool isSprite = true)
  {
    IsSprite = isSprite;
    animData = SpriteManager.instance.InitializeAnim(gameObject, animName, IsSprite);
    isInitialized = true;
  }

  public void Pause()
  {
    isPause = true;
    animData = SpriteManager.instance.Reset(gameObject, animData, IsSprite);
  }
  public void Resume()
  {
    isPause = false;
  }
}
