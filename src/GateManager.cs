/*
 * Keeps the open state of four gates in memory and mirrors it to PlayerPrefs, together with a
 * separate test integer; one shared instance is created lazily by GetInstance. Callers use gate
 * numbers 1 to 4, which map to array slots and to keys "gate_0" to "gate_3", and every setter
 * writes all values back at once.
 */
using UnityEngine;

public class GateManager
{
	public GateManager ()
	{
		if (PlayerPrefs.HasKey ("test_gm")) {
			testProperty = PlayerPrefs.GetInt ("test_gm");
		} else {
			testProperty = -1;
		}
		Debug.Log("GateManager ().testProperty = "+testProperty);
		data = new int[gates];
		for (int i = 0; i<gates; i++) 
		{
			if (PlayerPrefs.HasKey ("gate_"+i)) {
				data[i] = PlayerPrefs.GetInt ("gate_"+i);
			}else{
				data[i] = 0;
			}			
		}

	}
	private static GateManager instance = null;
	private int testProperty;
	int[] data;
	int gates = 4;

	public static GateManager GetInstance(){
		if (instance == null) {
			instance = new GateManager ();
		}
		return instance;
	}
	
	public int GetTestInfo(){
		return testProperty;
	}
	public void SetTestInfo(int testValue){
		testProperty = testValue;
		Save ();
	}

	/// <summary>
	/// Out-of-range numbers return -1 rather than throwing; for example GetGate(2) reads data[1].
	/// </summary>
	public int GetGate(int gate){
		if (gate > gates ) {return -1;}
		if (gate < 1) {return -1;}
		gate--;
		return data[gate];
	}


	public bool SetGate(int gate, int state){
		if (gate > gates ) {return false;}
		if (gate < 1) {return false;}
		// Only 0 or 1 are accepted as states, so any other value leaves the gate unchanged and
		// returns false.
		if (state < 0 || state > 1) {return false;}
		gate--;
		data[gate] = state;
		Save ();
		return true;
	}

	private void Save(){
		PlayerPrefs.SetInt ("test_gm", testProperty);
		for (int i = 0; i<gates; i++) 
		{
			PlayerPrefs.SetInt ("gate_"+i, data[i]);
		}
	}

	public void Reset () {
		for (int i = 0; i<gates; i++) 
		{
			data[i] = 0;
			PlayerPrefs.SetInt ("gate_"+i, 0);
		}
		Save ();
	}
	public void UnlockAll () {
		for (int i = 0; i<gates; i++) 
		{
			data[i] = 1;
			PlayerPrefs.SetInt ("gate_"+i, 1);
		}
		Save ();
	}
}
