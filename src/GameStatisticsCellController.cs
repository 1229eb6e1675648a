using UnityEngine;
using UnityEngine.UI;

public class GameStatisticsCellController : Tacticsoft.TableViewCell 
{
	public Text title;

	public delegate void OnGameStatsClicked ();
	private event OnGameStatsClicked adu;

	public event OnGameStatsClicked onGameStatsClicked{
		add{
			this.adu += value;
		}
		remove{
			this.adu -= value;
		}
	}

	public void SetLabels(string title)
	{
		this.title.text = title;
	}
	public void OnClicked(){
		// Throws if no handler is subscribed.
		adu.Invoke ();
	}
}
