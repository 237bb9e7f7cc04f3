// Stand-in for the third-party CircleOutline UI text effect: holds its outline width; nothing is drawn here.
using UnityEngine;

public class CircleOutline : MonoBehaviour
{
	public float effectDistance;
}
