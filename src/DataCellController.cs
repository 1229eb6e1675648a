/*
 * Sets a title and value label in a table cell and stripes its background, dark on odd rows and
 * light on even ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataCellController : Tacticsoft.TableViewCell
{
	public Text title;
	public Text data;

	public Color colorBGDark;
	public Color colorBGLight;

	public void SetLabels(int row, string title, string data)
	{
		this.title.text = title;
		this.data.text = data;
		
		if(row % 2 != 0)
		{
			GetComponent<RawImage>().color = colorBGDark;
		}
		else
		{
			GetComponent<RawImage>().color = colorBGLight;
		}
	}
}
