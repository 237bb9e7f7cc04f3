/*
 * Lists the BGM and SE tracks as enums and holds one AudioClip array per enum, sized by that
 * enum's MAX member.
 */
using UnityEngine;


/// <summary>
/// スクリプタブルオブジェクトは事前に定義できるので
/// あらかじめサウンドデータを参照しておくことで、
/// ファイル名の文字列リテラルで指定しなくても済むようになります。
/// </summary>
public class SoundData : ScriptableObject
{
    public enum BGM
    {
        BGM1,
        MAX
    };

    public enum SE
    {
        BUTTON_OK,
        BUTTON_CANSEL,
        PAGE,
        GAKI_TAP,
        GAKI_VOICE,
        GAKI_BAD,
        CLEEN,
        NOTICE,
        PAGE_ZUKAN,
        OPEN_LETTER,
        GATYA_TAP,
        GATYA_COIN,
        GATYA_DROP,
        GATYA_GET,
        GATYA_NEW,
        MONEY,
        TELEPHON,
        CAT_TAP,
        CAT_VOICE,
        RAINBOW_GET,
        RAINBOW_USE,
        GACHAx11_WHITEOUT,  // ガチャ最終演出で画面真っ白
        INFOMATION,
        REWARD,
        BUY,
        TALK,
        PRIRIMEX, //ロゴ
        GRATS,    //おめでとう
        KUJI,     //ボックスバンとおく音
        GET_GRATS,
        MAGICAL_CLOCK,//魔法の時計
        BELL,     //願い事が叶う？
        /// <summary>
        /// MAX must stay last because it sizes SE_Tbl below; each member's value is the index of
        /// its clip.
        /// </summary>
        MAX
    };

    public AudioClip[] BGM_Tbl = new AudioClip[(int)BGM.MAX];
    /// <summary>
    /// Slots are serialized by position, so inserting or reordering SE members shifts which clip
    /// each name plays.
    /// </summary>
    public AudioClip[] SE_Tbl = new AudioClip[(int)SE.MAX];
    public AudioClip[] ENV_Tbl = new AudioClip[1];
}
