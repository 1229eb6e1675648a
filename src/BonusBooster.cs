using UnityEngine;

public class BonusBooster : IBooster
{
	public void UpdateWithGameController(GameController gameController)
	{
	}

	/// <summary>
	/// Turns one tile with no bonus into 'W'.
	/// </summary>
	public void UpdateWithBoard(Board board)
	{
		int[] array = new int[board.bonus.Length];
		int num = 0;
		for (int i = 0; i < board.bonus.Length; i++)
		{
			char c = board.bonus[i];
			if (c != 'D' && c != 'T' && c != 'V' && c != 'W')
			{
				array[num] = i;
				num++;
			}
		}
		System.Random random = new System.Random();
		// Next(num - 1) returns a value below num - 1, so the last free tile is never chosen.
		int num2 = random.Next(num - 1);
		board.bonus[array[num2]] = 'W';
	}
}
