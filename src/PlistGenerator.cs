/*
 * On start, logs two blocks of plist key/string entries for levels 1 to 30, each holding the
 * default unlock cost or video bonus percentage.
 */
using UnityEngine;

public class PlistGenerator : MonoBehaviour
{
	public int defaultStrawberriesToUnlockLevel = 20;
	public int defaultVideoBonusPercentageForLevel = 20;
	
	// Use this for initialization
	void Start ()
	{	
		string res = string.Empty;
		string str = string.Empty;
		
		int n = 0;
		for(int i=0; i<30; i++){
			// Levels are numbered from 1, so i of 0 yields the key suffix 1.
			n = i + 1;
			str = "\t\t<key>strawberriesToUnlockLevel_" + n + "</key>\n";
			str += "\t\t<string>" + defaultStrawberriesToUnlockLevel + "</string>\n";
			res += str;
		}
		Debug.Log(res);
		Debug.Log("----------");
		
		res = string.Empty;
		for(int i=0; i<30; i++){
			n = i + 1;
			str = "\t\t<key>videoBonusPercentageForLevel_" + n + "</key>\n";
			str += "\t\t<string>" + defaultVideoBonusPercentageForLevel + "</string>\n";
			res += str;
		}
		Debug.Log(res);
	}
}
