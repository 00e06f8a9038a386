// Stand-in for the NGUI library: UILabel, a widget showing text in a font.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] UIFont labelFont;
	[SerializeField] string labelText = "";

	public UIFont font
	{
		get { return labelFont; }
		set { labelFont = value; }
	}

	public string text
	{
		get { return labelText; }
		set { labelText = value; }
	}
}
