// Stand-in for NGUI's UILabel: a widget that holds its text.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string mText = string.Empty;

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }
}
