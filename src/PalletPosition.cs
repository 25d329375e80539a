/*
 * Scene marker; its Difficulty gates when PalletManager may pick it.
 */
using UnityEngine;

public class PalletPosition : MonoBehaviour
{
	public int Difficulty;
	public bool TargetOnly;
}
