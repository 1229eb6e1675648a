/*
 * Adds the seconds given at construction to the game controller through AddTime and leaves the
 * board as it is.
 */
using UnityEngine;

public class TimeBooster : IBooster
{
	public TimeBooster(int seconds)
	{
		this.timeBoost = seconds;
	}

	public void UpdateWithGameController(GameController gameController)
	{
		gameController.AddTime(this.timeBoost);
	}

	public void UpdateWithBoard(Board board)
	{
	}

	private int timeBoost;
}
