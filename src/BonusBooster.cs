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
		if (num == 0)
		{
			return;
		}
		System.Random random = new System.Random();
		// Next(num) returns a value below num, so any free tile may be chosen.
		int num2 = random.Next(num);
		board.bonus[array[num2]] = 'W';
	}
}
