/*
 * Shared layout gap coefficients, hint cost and subworld count used across the game.
 */
using UnityEngine;

public  class Const
{
	public const float CELL_GAP_COEF = 0.08f;
	public const float COL_GAP_COEF = 0.4f;
	public const int HINT_COST = 180;
	public const int NUM_SUBWORLD = 5;
}
