/*
 * Plays background music, ambient sounds and effects through fixed pools of AudioSources on a
 * single scene instance. Effects rotate through eight sources and ambient sounds through three, so
 * several can overlap. Music uses two sources: ChangeBGM starts the new track silent on the idle
 * one, and Update crossfades them over five seconds and then swaps which source counts as current.
 * The on/off flags are restored from SaveManager at Start and gate every play call, and ambient
 * sounds follow the music flag.
 */
using UnityEngine;

public class SoundManager : UniqueObject<SoundManager>
{
	public SoundData soundData;

	private int nowENV_Index;
	private const int ENV_MAX = 3;

	public bool canPlaySE = true;
	public bool canPlayBGM = true;

	public AudioSource[] sourceEnv = new AudioSource[ENV_MAX ];

	/// <summary>
	/// Index of the source treated as playing; the other index (1 when this is 0, else 0) is the
	/// one faded in.
	/// </summary>
	private int currentBGMIndex;
	private int nowBGM = -1;
	public AudioSource[] sourceBGM = new AudioSource[ 2 ];

	private int nowSE_Index;
	private const int SE_MAX = 8;

	public AudioSource[] sourceSE = new AudioSource[ SE_MAX ];

	public AudioSource specialSE;

	private bool isBGMChange;

	private const float fadeOutTimeMax = 5.0f;
	private const float fadeInTimeMax = 5.0f;
	private float fadeOutTime;
	private float fadeInTime;

	//BGMのフェードイン、フェードアウト
	bool IsFadeIn;
	float FadeDeltaTime;
	bool IsFadeOut;

	float FadeInSeconds = 1.0f;
	float FadeOutSeconds = 1.0f;

	protected override void OnAwake()
	{
	}

	void Start()
	{
		// Keys are read only when saved before, so the inspector defaults stand on first run.
		if ( SaveManager.instance.HasKey( "isBGMPlay" ) )
		{
			SaveManager.instance.Read( "isBGMPlay", ref canPlayBGM );
		}

		if ( SaveManager.instance.HasKey( "isSEPlay" ) )
		{
			SaveManager.instance.Read( "isSEPlay", ref canPlaySE );
		}
	}

	private void Update()
	{
		if ( !canPlayBGM ) { return; }

		if ( isBGMChange )
		{
			fadeOutTime += Time.deltaTime;
			fadeInTime += Time.deltaTime;

			int nextBGMIndex = 0;
			if ( currentBGMIndex == 0 )
			{
				nextBGMIndex = 1;
			}

			// Both sides share a five-second clock: after 2.5 s the old source is at 0.5 and the
			// new at 0.5; at 5 s the new reaches 1, the old stops and the indices swap.
			sourceBGM[ currentBGMIndex ].volume = 1.0f - ( fadeOutTime / fadeOutTimeMax );
			sourceBGM[ nextBGMIndex ].volume = fadeInTime / fadeInTimeMax;

			if ( sourceBGM[ nextBGMIndex ].volume >= 1.0f )
			{
				isBGMChange = false;
				sourceBGM[ currentBGMIndex ].Stop();
				currentBGMIndex = nextBGMIndex;
			}
		}

		//BGMのフェードイン、フェードアウト
		if ( IsFadeIn == true )
		{
			FadeDeltaTime += Time.deltaTime;
			if ( FadeDeltaTime >= FadeInSeconds )
			{
				FadeDeltaTime = FadeInSeconds;
				IsFadeIn = false;
			}
		}

		if ( IsFadeOut == true )
		{
			FadeDeltaTime += Time.deltaTime;
			if ( FadeDeltaTime >= FadeOutSeconds )
			{
				FadeDeltaTime = FadeOutSeconds;
				IsFadeOut = false;
			}
		}
	}

	void ResetChangeBGM()
	{
		// Ends a crossfade at once: the outgoing source stops and the incoming one, which holds
		// nowBGM, becomes the current source at full volume.
		if ( isBGMChange )
		{
			isBGMChange = false;
			int nextBGMIndex = 0;
			if ( currentBGMIndex == 0 )
			{
				nextBGMIndex = 1;
			}
			sourceBGM[ currentBGMIndex ].Stop();
			currentBGMIndex = nextBGMIndex;
			sourceBGM[ currentBGMIndex ].volume = 1.0f;
		}
	}

	public void ChangeBGMTest()
	{
	}

	public void ChangeBGM( SoundData.BGM nextBGM, float duration = 15.0f, bool isLoop = true )
	{
		if ( !canPlayBGM ) { return; }
		// Asking for the track already chosen does nothing, including one chosen by PlayBGM while
		// music was off.
		if ( nowBGM == (int)nextBGM ) { return; }

		nowBGM = (int)nextBGM;
		isBGMChange = true;
		fadeOutTime = 0.0f;
		fadeInTime = 0.0f;
		int nextBGMIndex = 0;
		if ( currentBGMIndex == 0 )
		{
			nextBGMIndex = 1;
		}

		sourceBGM[ nextBGMIndex ].loop = isLoop;
		sourceBGM[ nextBGMIndex ].clip = soundData.BGM_Tbl[ (int)nextBGM ];
		sourceBGM[ nextBGMIndex ].volume = 0.0f;
		sourceBGM[ nextBGMIndex ].Play();
	}

	public void PlaySE( SoundData.SE seIndex )
	{
		if ( !canPlaySE ) { return; }

		// With nowSE_Index at 7 the effect plays on the last source and the index wraps to 0, so a
		// ninth overlapping effect shares the first source.
		sourceSE[ nowSE_Index ].PlayOneShot( soundData.SE_Tbl[ (int)seIndex ] );
		nowSE_Index++;
		if ( nowSE_Index >= SE_MAX )
		{
			nowSE_Index = 0;
		}
	}

	public void PlaySpecialSE( SoundData.SE seIndex )
	{
		if ( !canPlaySE ) { return; }
		specialSE.PlayOneShot( soundData.SE_Tbl[ (int)seIndex ] );
	}

	public void PlayENV( int envIndex )
	{
		if ( !canPlayBGM ) { return; }
		sourceEnv[ nowENV_Index ].PlayOneShot( soundData.ENV_Tbl[ envIndex ] );
		nowENV_Index++;
		if ( nowENV_Index >= ENV_MAX )
		{
			nowENV_Index = 0;
		}
	}

	public void StopSpecialSE()
	{
		specialSE.Stop();
	}

	public void OffSE()
	{
		canPlaySE = false;
	}

	public void OnSE()
	{
		canPlaySE = true;
	}

	public void SetSEMode( bool mode )
	{
		canPlaySE = mode;
	}


	public void PlayBGM( SoundData.BGM bgmIndex, bool isLoop = true )
	{
		nowBGM = (int)bgmIndex;
		ResetChangeBGM();
		sourceBGM[ currentBGMIndex ].loop = isLoop;
		// The clip is set even when music is off, so a later OnBGM or SetBGMMode(true) starts this
		// track.
		sourceBGM[ currentBGMIndex ].clip = soundData.BGM_Tbl[ (int)bgmIndex ];

		if ( !canPlayBGM ) { return; }

		sourceBGM[ currentBGMIndex ].volume = 1.0f;
		sourceBGM[ currentBGMIndex ].Play();
	}


	public void OffBGM()
	{
		canPlayBGM = false;
		ResetChangeBGM();
		sourceBGM[ currentBGMIndex ].Stop();
	}

	public void OnBGM()
	{
		canPlayBGM = true;
		ResetChangeBGM();
		sourceBGM[ currentBGMIndex ].Play();
	}

	public void SetBGMMode( bool mode )
	{
		canPlayBGM = mode;
		ResetChangeBGM();

		if ( canPlayBGM )
		{
			sourceBGM[ currentBGMIndex ].Play();
		}

		if ( !canPlayBGM )
		{
			sourceBGM[ currentBGMIndex ].Stop();
		}
	}
}
