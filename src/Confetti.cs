/*
 * Animates one confetti piece. Start picks a random sprite, scale, launch velocity, gravity, spin
 * direction and sway, and Update applies them every frame until the piece falls below y = -600 and
 * destroys itself.
 */
using UnityEngine;

public class Confetti : MonoBehaviour
{
	// Conffeti的な色々
	public Sprite[] colorSprite;
	/// <summary>
	/// Time spent falling, used as the phase of the sideways sway; it only advances while
	/// movePower.y is negative.
	/// </summary>
	private float moveTime;
	private Vector3 movePower = Vector3.zero;
	private float gravity;
	private float rotationTime;
	private float rotationMoveSpeed;
	private bool randomRotationMove;
	private float randomSwingRangeX;
	private float randomSwingSpeedX;
	private bool randomSwingMove;


	// Use this for initialization
	void Start()
	{
		// ランダムでカラーを選ぶ
		GetComponent<SpriteRenderer>().sprite = colorSprite[UnityEngine.Random.Range(0, colorSprite.Length)];

		//ランダムでサイズを変えて、もっと自然にする
		float rand = Random.Range(0.5f, 1.3f);
		transform.localScale = new Vector3(rand, rand, rand);

		// 移動方向をランダムに決める
		movePower = new Vector3(UnityEngine.Random.Range(0f, 250f), UnityEngine.Random.Range(-100f, 0f), 0);
		// Range(0f, 100f) < 50 is a coin flip, so mirroring x sends about half the pieces left and
		// half right.
		if (UnityEngine.Random.Range(0f, 100f) < 50)// 左右の方向を逆にする
		{
			movePower.x *= -1;
		}

		// 重力も設定
		gravity = UnityEngine.Random.Range(10f, 20f);

		// 回転する速度もランダムで決める
		rotationMoveSpeed = UnityEngine.Random.Range(500f, 1000f);
		if (UnityEngine.Random.Range(0f, 100f) < 50)// 左右の方向を逆にする
		{
			randomRotationMove = true;
		}

		// 揺れる大きさをランダムで決める
		randomSwingRangeX = UnityEngine.Random.Range(100f, 400f);
		// 揺れるスピードをランダムで決める
		randomSwingSpeedX = UnityEngine.Random.Range(5f, 30f);
		if (UnityEngine.Random.Range(0f, 100f) < 50)// 左右の方向を逆にする
		{
			randomSwingMove = true;
		}
	}

	// Update is called once per frame
	void Update()
	{
		Vector3 pos = transform.position;

		// 時間を引いてあげることで重力がある動きに
		movePower.y -= gravity;

		// 左右のどちらかにだけ回るように
		if (randomRotationMove)
		{
			transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotationTime * rotationMoveSpeed);
		}
		else
		{
			transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotationTime * -rotationMoveSpeed);
		}

		rotationTime += Time.deltaTime;

		// Sway starts only once the piece is moving down. Gravity is taken off movePower.y once
		// per frame rather than scaled by deltaTime, so an upward launch turns downward within a
		// few frames.
		if (movePower.y < 0)
		{
			// どちらかにだけ揺れるように
			if (randomSwingMove)
			{
				pos.x += Mathf.Sin(moveTime * randomSwingSpeedX) * randomSwingRangeX * Time.deltaTime;
			}
			else
			{
				pos.x += Mathf.Cos(moveTime * randomSwingSpeedX) * randomSwingRangeX * Time.deltaTime;
			}

			moveTime += Time.deltaTime;
		}
		// Example: movePower (100, -200) at deltaTime 0.02 moves the piece by (2, -4), on top of
		// any sway added above.
		pos = pos + movePower * Time.deltaTime;

		transform.position = pos;

		// 画面外に行ったらDestroyする
		if (transform.position.y < -600)
		{
			GameObject.Destroy(this.gameObject);
		}

	}
}
