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
		int[] freeTiles = new int[board.bonus.Length];
		int freeCount = 0;
		for (int i = 0; i < board.bonus.Length; i++)
		{
			char c = board.bonus[i];
			if (c != 'D' && c != 'T' && c != 'V' && c != 'W')
			{
				freeTiles[freeCount] = i;
				freeCount++;
			}
		}
		if (freeCount == 0)
		{
			return;
		}
		System.Random random = new System.Random();
		// Next(freeCount) returns a value below freeCount, so any free tile may be chosen.
		int pick = random.Next(freeCount);
		board.bonus[freeTiles[pick]] = 'W';
	}
}
