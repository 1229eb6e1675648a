/*
 * Table cell with one title label that raises a parameterless event on click; the explicit
 * accessors keep raising it private to the class.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStatisticsCellController : Tacticsoft.TableViewCell 
{
	public Text title;

	public delegate void OnGameStatsClicked ();
	private event OnGameStatsClicked m_onGameStatsClicked;

	public event OnGameStatsClicked onGameStatsClicked{
		add{
			this.m_onGameStatsClicked += value;
		}
		remove{
			this.m_onGameStatsClicked -= value;
		}
	}

	public void SetLabels(string title)
	{
		this.title.text = title;
	}
	public void OnClicked(){
		m_onGameStatsClicked.Invoke ();
	}
}
