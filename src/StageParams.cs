/*
 * Static Level and Stage outlive scene loads. The top screen treats Stage 0 as no selection.
 */
using UnityEngine;

public class StageParams : MonoBehaviour
{
	public static int Level;
	public static int Stage = 0;
}
