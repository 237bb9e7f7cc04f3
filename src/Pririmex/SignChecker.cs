/*
 * Awake runs no code, so attaching this component changes nothing.
 */
using UnityEngine;

namespace Pririmex
{
	public class SignChecker : MonoBehaviour
	{
		private void Awake()
		{
		}
	}
}
