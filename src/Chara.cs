/*
 * Tappable character sprite that sits in a CharacterManager spawn slot. Init stores the character
 * id and slot, then picks scale, sorting order and sprite. Mobs copy the spawn point's scale and
 * flip and get a random man or woman sprite that matches their facing; other characters get a
 * fixed sprite from the table. A tap (mouse, or random auto-play in debug builds) frees the slot,
 * shows a random comment, drops tickets or coins and fades the object out. Kill frees the slot
 * without any of those effects.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Chara : MonoBehaviour {

	/// <summary>
	/// Index into CharacterManager.createCharaList; it is -1 until Init runs.
	/// </summary>
	private int myCreateIndex = -1;

	public int myCharaId = -1;

	/// <summary>
	/// アニメーション用のシーケンス
	/// </summary>
	private Sequence sequence;

	public GameObject commentPrefab;
    public SpriteRenderer spriteRebderer;
    private bool isMob;
	/// <summary>
	/// Indexed by charaId for non-mob characters, so ids 0 to 16 have a sprite here.
	/// </summary>
	private string[] spriteName = new string[] { "main02Character01", "main01Character02", "main02Character03", "main01Character04", "main01Character05",
		"main02Character06", "main02Character07", "main02Character08", "main02Character09", "main01Character10",
		"main01Character11", "main01Character12", "main02Character13", "main01Character14", "main01Character15",
        "main01Character16", "main01Character17"
    };

    /// <summary>
    /// Set only for mobs, by Init's random draw. TapCharacter uses it to pick comment table 16
    /// (man) or 15 (woman), matching sprites Character17 and Character16.
    /// </summary>
    bool isMan = true;

	public void Init(int charaId, int createIndex, bool isLoad)
	{
		myCharaId = charaId;
        myCreateIndex = createIndex;

        CharPositionParam posParam = UniqueObject<CharacterManager>.instance.createCharaList[createIndex].charaCreatePoint.GetComponent<CharPositionParam>();
        // This local hides the spriteName field, which is why the table is read as
        // this.spriteName.
        string spriteName = "";
        isMob = UniqueObject<CharacterManager>.instance.charaParamList.param[charaId].IS_MOB;

        // モブの場合
        if (UniqueObject<CharacterManager>.instance.charaParamList.param[charaId].IS_MOB) {
            
            // 通行人の場合は、通行人の出現位置の拡大率を参照する
            transform.localScale = UniqueObject<CharacterManager>.instance.createCharaList[createIndex].charaCreatePoint.transform.localScale;
            spriteRebderer.sortingOrder = posParam.orderInLayer;
            spriteRebderer.flipX = posParam.isFlip;

            // ランダムでおじさんかおばさんを決める
            int manOrWoman = UnityEngine.Random.Range(0, 100);
            // Range(0, 100) yields 0 to 99, so values below 50 give a 50% chance.
            if (manOrWoman < 50) {
                // ランダムで、おじさんを決める

                isMan = true;

                if (posParam.Direction == CharPositionParam.DIRECTION.FRONT) {
                    spriteName = "main01Character17_01";
                } else {
                    spriteName = "main01Character17_02";
                }

            } else {
                // おばさんを決める

                isMan = false;

                if (posParam.Direction == CharPositionParam.DIRECTION.FRONT) {
                    spriteName = "main01Character16_01";
                } else {
                    spriteName = "main01Character16_02";
                }
            }

        } else {
            spriteRebderer.sortingOrder = posParam.orderInLayer;
            // そのゾーンの通行人、モブではない場合は、生成時点の拡大率を変更する
            transform.localScale = new Vector3(100, 100, 100);

            spriteName = this.spriteName[myCharaId];
        }
        
        this.GetComponent<SpriteAnimation>().InitializeAnim(spriteName, true);

        // ゲーム初期化時にキャラの非表示処理に影響を与えないように処理を分けている
        if (!isLoad) {
            spriteRebderer.color = new Color(1, 1, 1, 0);
            spriteRebderer.DOFade(1, 0.5f)
                .SetEase(Ease.Linear)
                .OnComplete(() => {
                    // Character 12 gets an endless alpha pulse (0.8, 1, 0.65, 1). It starts only
                    // after the fade-in completes, so the two tweens never drive alpha at the same
                    // time.
                    if (myCharaId == 12) {
                        sequence = DOTween.Sequence();

                        sequence.Append(spriteRebderer.DOFade(0.8f, 1));
                        sequence.Append(spriteRebderer.DOFade(1, 1));
                        sequence.Append(spriteRebderer.DOFade(0.65f, 3.5f));
                        // SetDelay applies to the Sequence that Append returns, so the whole pulse
                        // starts one second late.
                        sequence.Append(spriteRebderer.DOFade(1, 3.5f)).SetDelay(1);
                        sequence.SetLoops(-1);
                    }
                });
        } else {
            if (myCharaId == 12) {
                sequence = DOTween.Sequence();

                sequence.Append(spriteRebderer.DOFade(0.8f, 1));
                sequence.Append(spriteRebderer.DOFade(1, 1));
                sequence.Append(spriteRebderer.DOFade(0.65f, 3.5f));
                sequence.Append(spriteRebderer.DOFade(1, 3.5f)).SetDelay(1);
                sequence.SetLoops(-1);
            }
        }

    }

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		// Auto-play taps are ignored while CharacterManager disallows tapping.
		if (UniqueObject<CharacterManager>.instance.IsTap() == false) {
			return;
		}

		if (Debug.isDebugBuild && UniqueObject<debugManager>.instance.isAutoPlay == true) {
			// While auto-play runs in a debug build, each character taps itself with a chance of
			// about 1 in 500 per frame.
			int random = UnityEngine.Random.Range(0, 500);
			if (random < 1) {
				TapCharacter();
			}
		}
	}

    private void OnMouseOver()
    {
        // This also fires while the button is held as the cursor passes over the collider, so
        // dragging across several characters taps each one.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
        {
            if (UniqueObject<CharacterManager>.instance.IsTap() == false) {
                return;
            }

            TapCharacter();
        }
	}

	void TapCharacter()
	{
        UniqueObject<SoundManager>.instance.PlaySE(SoundData.SE.GAKI_TAP);

        // The slot is freed and the main-creation flag cleared before the visual work, so the
        // manager can reuse the slot at once.
        UniqueObject<CharacterManager>.instance.SetCreateCharaID(myCreateIndex, -1);
		UniqueObject<CharacterManager>.instance.charaInfoList[myCharaId].isMainCreate = false;
		GameObject commentObj = Instantiate<GameObject>(commentPrefab, GameObject.Find("CharaCommentRoot").transform);
		commentObj.transform.position = transform.position;

		//テキストリストから、一つをランダムで選んで、Commentにランダムで割り当てる
		UniqueObject<RandomEntry>.instance.Init();

		// モブの場合は、おじさんとおばさんのテキストを割り当てるようにする
		int charId = myCharaId;
		if (isMob == true) {
			if (isMan == true) {
				charId = 16;
			} else {
				charId = 15;
			}
		}
		// 選ばれる可能性がある分だけ、抽選に参加させる
		for (int i = 0; i < UniqueObject<CharacterManager>.instance.charaParamList.param[charId].DROP_COMMENT_KEY.Length; i++) {
			if (UniqueObject<CharacterManager>.instance.charaParamList.param[charId].DROP_COMMENT_KEY[i] != "") {
				UniqueObject<RandomEntry>.instance.Add(i, 1);
			}
		}
		int selectNum = UniqueObject<RandomEntry>.instance.Get();
		commentObj.GetComponent<CharaComment>().SetText(UniqueObject<LocalizeManager>.instance.GetString(UniqueObject<CharacterManager>.instance.charaParamList.param[charId].DROP_COMMENT_KEY[selectNum]));
		// Values 0 to 9 (10%) drop lottery tickets: 1 normally, 5 for VIP. Otherwise the drop is
		// coins: DROP_COIN_NUM of myCharaId (not the mob comment id), multiplied by 10 for VIP.
		int dropDice = UnityEngine.Random.Range(0, 100);
		if (dropDice < 10) {
			int dropNum = 1;
			if(UniqueObject<VIPManager>.instance.isVip == true) {
				dropNum = 5;
			}

			for(int i = 0; i < dropNum; i++) {
				UniqueObject<coinManager>.instance.CreateKuji(transform.position);
			}
		}
		else {
			int dropNum = UniqueObject<CharacterManager>.instance.charaParamList.param[myCharaId].DROP_COIN_NUM;
			if(UniqueObject<VIPManager>.instance.isVip == true) {
				dropNum *= 10;
			}
			for (int i = 0;i < dropNum; i++) {
				UniqueObject<coinManager>.instance.CreateCoin(transform.position);
			}
		}

		// The collider is removed first so no further tap can land during the 0.2 s fade. The
		// looping pulse is killed so it does not fight the fade-out.
		Destroy(GetComponent<BoxCollider2D>());
		sequence?.Kill(false);
		spriteRebderer.DOFade(0, 0.2f)
							.SetEase(Ease.Linear)
							.OnComplete(() => {
								Destroy(this.gameObject);
							});
	}

	/// <summary>
	/// Does the same slot bookkeeping as a tap, but removes the object at once with no comment,
	/// drop or fade.
	/// </summary>
	public void Kill() {
        UniqueObject<CharacterManager>.instance.SetCreateCharaID(myCreateIndex, -1);
		UniqueObject<CharacterManager>.instance.charaInfoList[myCharaId].isMainCreate = false;
		Destroy(GetComponent<BoxCollider2D>());
		Destroy(gameObject);
	}

}
