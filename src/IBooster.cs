/** Interface for boosters that get updated with the game controller and the board. */
public interface IBooster
{
	/// <summary>
	/// Boosters receive the game controller and the board through separate update calls.
	/// </summary>
	void UpdateWithGameController(GameController gameController);
	void UpdateWithBoard(Board board);
}
