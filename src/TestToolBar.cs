/*
 * Draws a three-button toolbar; GUI.Toolbar returns the selected index each OnGUI pass, and it is
 * stored back in toolbarInt.
 */
using UnityEngine;

public class TestToolBar : MonoBehaviour
{
	public int toolbarInt = 0;
	public string[] toolbarStrings = new string[]{"Toolbar1","Toolbar2","Toolbar3"};

	void OnGUI()
	{
		toolbarInt = GUI.Toolbar (new Rect (25, 25, 250, 30), toolbarInt, toolbarStrings);
	}
}
